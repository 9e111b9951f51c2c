/*
 * Keeps the coin and ruby labels in step with PlayerItems by redrawing them on each
 * ItemsUpdatedEvent, and fires the animator's "add" trigger when the coin count rises.
 */
using UnityEngine;
public class GUIMoneyRuby : MonoBehaviour
{
    public UILabel moneyLabel;
    public UILabel RubyLabel;

    Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
        PlayerItems.ItemsUpdatedEvent += new PlayerItemsHandler(onItemsUpdate);
        onItemsUpdate();

    }

    void OnEnable()
    {
        if (Traning.Active)
        {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Starts at zero, so the first update in Start animates whenever the player already has coins.
    /// </summary>
    int exMoney;

    void onItemsUpdate()
    {
        int money = PlayerItems.itemCount("coin");
        if (exMoney < money)
        {
            playAnimation();
        }
        exMoney = money;
        moneyLabel.text = money.ToString();
        RubyLabel.text = PlayerItems.itemCount("ruby").ToString();
    }
    public void playAnimation()
    {
        if (anim != null)
            anim.SetTrigger("add");
    }
}
