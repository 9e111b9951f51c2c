/*
 * Spin button that forwards clicks to CasinoWindow.StartSpin and switches between a free look and
 * a paid look that shows SPIN_PRICE with a coin icon.
 */
using UnityEngine;

public class CasinoSpinButton : MonoBehaviour {
    public UILabel label;
    public UILabel costLabel;
    public UISprite coinIcon;
    
    private bool _isFreeButton;

    /// <summary>
    /// StartSpin ignores the click unless the machine is ready.
    /// </summary>
    void OnClick()
    {
        CasinoWindow.instance.StartSpin();
    }

    public bool IsFreeButton
    {
        get
        {
            return _isFreeButton;
        }
        set
        {
            if (value)
            {
                _isFreeButton = true;
                FreeSkin();
            }
            else
            {
                _isFreeButton = false;
                PaySkin();
            }
        }
    }
 
    private void PaySkin()
    {
        costLabel.text = CasinoGameLogic.SPIN_PRICE.ToString();
        label.text = Language.GetValue("SPIN_PAY", string.Empty, string.Empty);
        costLabel.gameObject.SetActive(true);
        coinIcon.gameObject.SetActive(true);

    }

    private void FreeSkin()
    {
        // The cost label keeps its old text and is only hidden; PaySkin rewrites it.
        label.text = Language.GetValue("SPIN_FREE", string.Empty, string.Empty);
        costLabel.gameObject.SetActive(false);
        coinIcon.gameObject.SetActive(false);
    }

}
