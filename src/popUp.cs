/*
 * Fills a popup with two texts, an optional sprite and a price on the buy button. It also records
 * the caller, the item id and whether the current currency covers the price. The button handlers
 * start a task for the stored id, buy the no-ads option, or buy the caller's skin. Each completed
 * action closes the popup, which hides it and plays a click sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class popUp : MonoBehaviour
{
    public Text type;
    public Text score;
    public Image sprite;
    public List<Sprite> sprites;
    public GameObject Ok;
    public GameObject BuyButton;
    public GameObject Back;
    private int itemid;
    private int priceLocal;
    private bool isBuyActive;
    private ShopButton callerButton;
    private int skinPrice;
    private bool isPurchaseAvailable;
    // Use this for initialization
    void Start()
    {
    }

    public void ShowPopUp(ShopButton button, string strT, string strS, int spriteId = -1, int id = -1, int price = -1)
    {
        gameObject.SetActive(true);
        type.text = strT;
        score.text = strS;
        priceLocal = price;
        itemid = id;
        // With the default price of -1, any currency of -1 or more counts as enough.
        isPurchaseAvailable = BaseSceneManager<mc>.Instance.currency >= price;
        BuyButton.transform.GetChild(2).GetComponent<Text>().text =  price.ToString();
        // Child 2 of the buy button shows the price, and child 3 is shown only when the price is
        // not affordable.
        BuyButton.transform.GetChild(3).gameObject.SetActive(!isPurchaseAvailable);
        BuyButton.SetActive(true);
        callerButton = button;
        if (spriteId != -1)
            sprite.sprite = sprites[spriteId];

        if (this.Ok)
        {
            this.Ok.SetActive(true);
        }

        if (this.Back)
        {
            this.Back.SetActive(true);
        }
    }

    public void OK()
    {
        BaseGameManager<TaskManager>.GetInstance().StartTask(itemid);
        Close();
    }

    public void Buy()
    {
        BaseGameManager<AdsManager>.GetInstance().BuyNoAds();
        Close();
    }

    public void BuySkin()
    {
        // When the currency did not cover the price at show time, nothing happens and the popup
        // stays open.
        if (isPurchaseAvailable)
        {
            callerButton.BuySkin();
            Close();
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        BaseSceneManager<UI>.Instance.click.Play();
    }
}
