using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One profile slot of the PlayerList; its Toggle selects the slot.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class PlayerItem : MonoBehaviour
{
    public TextMeshProUGUI mTxtName;

    public void SetName(string text)
    {
        mTxtName.text = text;
    }
}
