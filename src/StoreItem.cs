using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Holds a store entry's image, text fields and purchased marker; ShowPurchase only switches the
/// marker on.
/// </summary>
public class StoreItem : MonoBehaviour
{
    public Image mImage;
    public TextMeshProUGUI mTitle;
    public TextMeshProUGUI mDescription;
    public TextMeshProUGUI mCost;
    public GameObject mPurchased;
    public TextMeshProUGUI mType;

    public void ShowPurchase(){
        mPurchased.SetActive(true);
    }
}
