using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// This class tells another class that we chose to accept
/// </summary>
public interface MessageBoxInterface
{
    /// <summary>
    /// Implemented by a script that opens a MessageBox; these are called by the dialog's yes and no
    /// buttons.
    /// </summary>
    void Accept();
    void Decline();
}

public class MessageBox : MonoBehaviour, MessageBoxInterface
{
    private Image myImage;
    public GameObject messageBox;
    public GameObject messageTextObj;
    public GameObject priceTextObj;
    public GameObject acceptTextObj;
    public GameObject declineTextObj;
    public GameObject closeObj;

    public Image imageMessage;

    private TextMeshProUGUI messageText;
    private TextMeshProUGUI priceText;
    
    private Button accept;
    private Button decline;
    private Button close;

    private string stringKept;
    private Sprite[] imgList;
    private int currentCounter = -1;
    
    // Start is called before the first frame update
    void Start()
    {
        messageText = messageTextObj.GetComponent<TextMeshProUGUI>();   
        priceText = priceTextObj.GetComponent<TextMeshProUGUI>();
        myImage = this.GetComponent<Image>();
        accept = acceptTextObj.GetComponent<Button>();
        decline = declineTextObj.GetComponent<Button>();
        close = closeObj.GetComponent<Button>();
    }

    ///This enables the message box and allows an image (yes and no OR back)
    ///
    ///listener - Where the callback is; which script
    ///image - image of the object being purchased
    ///message - the message to be shown
    ///price - the price of the item being purchased
    public void EnableAll(GameObject listener, Sprite image, string message, string price)
    {
        messageBox.SetActive(true);
        declineTextObj.SetActive(true);
        acceptTextObj.SetActive(true);
        priceTextObj.SetActive(true);
        myImage.enabled = true;
        imageMessage.enabled = true;
        
        //Setting the image
        imageMessage.sprite = image;

        //Setting the text
        messageText.text = message;
        priceText.text = price;


        //Allocating our onclick buttons for the yes and no
        accept.onClick.AddListener(listener.GetComponent<MessageBoxInterface>().Accept);
        decline.onClick.AddListener(listener.GetComponent<MessageBoxInterface>().Decline);
    }

    ///This enables the message box without an image (yes and no OR back)
    ///
    ///listener - Where the callback is; which script
    ///message - the message to be shown
    ///price - the price of the item being purchased
    public void EnableAll(GameObject listener, string message, string price)
    {
        messageBox.SetActive(true);
        acceptTextObj.SetActive(true);
        declineTextObj.SetActive(true);
        priceTextObj.SetActive(true);
        myImage.enabled = true;
        

        //Setting the text
        messageText.text = message;
        priceText.text = price;


        //Allocating our onclick buttons for the yes and no
        accept.onClick.AddListener(listener.GetComponent<MessageBoxInterface>().Accept);
        decline.onClick.AddListener(listener.GetComponent<MessageBoxInterface>().Decline);
    }

    //This enables jus the message box (back only)
    ///
    ///message - the message to be shown
    public void EnableAll(string message)
    {
        messageBox.SetActive(true);
        closeObj.SetActive(true);
        myImage.enabled = true;
        

        //Setting the text
        messageText.text = message;

        //Allocating our onclick button for the back
        close.onClick.AddListener(Decline);
    }

    //This enables jus the message box (back only)
    ///
    ///message - the message to be shown
    public void EnableAll(Sprite[] images, string message)
    {
        messageBox.SetActive(true);
        closeObj.SetActive(true);
        imageMessage.enabled = true;

        if (currentCounter < 0)
        {
            // A negative counter means a new sequence; it starts with all images left to show.
            currentCounter = images.Length;
        }

        stringKept = message;
        imgList = images;

        // Ends the sequence at the first null sprite. The Length read above runs before the null
        // check, so a null array throws there.
        if (images == null || images.Length - currentCounter < 0 || 
            !images[images.Length - currentCounter])
        {
            DisableAll();
            currentCounter = -1;
            return;
        }

        imageMessage.sprite = images[images.Length - currentCounter];
        myImage.enabled = true;

        //Setting the text
        messageText.text = message;

        //Allocating our onclick button for the back
        close.onClick.AddListener(Decline);
    }


    //Disables all of the objects and onclicks
    public void DisableAll()
    {
        accept.onClick.RemoveAllListeners();
        decline.onClick.RemoveAllListeners();
        close.onClick.RemoveAllListeners();
        acceptTextObj.SetActive(false);
        declineTextObj.SetActive(false);
        closeObj.SetActive(false);
        priceTextObj.SetActive(false);
        messageBox.SetActive(false);
        myImage.enabled = false;
        imageMessage.enabled = false;
    }

    //Empty, but needs to be here. will be overwritten elsewhere in specific scripts
    public void Accept()
    {

    }

    //Defaul decline will close this box
    public void Decline()
    {
        DisableAll();

        // The counter stops at 1 here, so the last image is never shown again; reset to -1 so the
        // next call starts a fresh sequence.
        if (--currentCounter > 0)
        {
            EnableAll(imgList, stringKept);
        }
        else
        {
            currentCounter = -1;
        }
        
    }
}
