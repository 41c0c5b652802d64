/*
 * Button handler passing its configured purchase type to EasyMobileInit.PurchaseInApp.
 */
using UnityEngine;

public class InAppPurchaseController : MonoBehaviour
{
    public EasyMobileInit.InAppPurchase type;

    public void Clicked()
    {
        EasyMobileInit.PurchaseInApp(type);
    }
}
