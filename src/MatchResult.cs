/*
 * UnityEvent passing a Symbol list; serializable for inspector wiring.
 */
using System.Collections.Generic;
using UnityEngine.Events;


[System.Serializable]
public class MatchResult : UnityEvent<List<Symbol>>
{
}
