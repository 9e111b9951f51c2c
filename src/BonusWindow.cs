/*
 * Daily-bonus display window. init fills the day marks and the reward icon and count, and visible
 * shows or hides the window, blocking the game's Control input while it is open.
 */
using UnityEngine;

public class BonusWindow : MonoBehaviour {
	public UILabel windowName;
	public UILabel windowText;
	public UILabel windowComment;
    public UILabel rewardText;
    public UILabel buttonText;
    public UILabel[] dayTexts;
    public GameObject[] stepMarks;
    public GameObject coinIcon;
    public GameObject rubyIcon;
    public UILabel rewardCount;


	public void init(int day, bool rubyCoin, int rewCount) {
        // Mark i shows from day i + 2, so day 1 shows no marks and day 3 shows marks 0 and 1.
        for (int i = 0; i < stepMarks.Length; i++)
            stepMarks[i].SetActive(i + 2 <= day);
        rubyIcon.SetActive(rubyCoin);
        coinIcon.SetActive(!rubyCoin);
        rewardCount.text = rewCount.ToString();
	}
	
	public bool visible {
		get { 
			return gameObject.activeSelf; 
		}
		set {
			ShowHideTweener hider = GetComponent<ShowHideTweener>();
			if (value) {
				Control.Disable();
				gameObject.SetActive(true);
				if (hider)
					hider.Show();
			} else if (hider)
				hider.Hide();
			else
				OnHide();
		}
	}

	void OnHide() {
        gameObject.SetActive(false);
		Control.Enable();
	}
}
