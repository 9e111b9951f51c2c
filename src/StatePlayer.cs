using UnityEngine;

public abstract class StatePlayer : MonoBehaviour
{
  // abstract
  public abstract bool playAnimation(PercentView newView);
  public abstract string AnimationFile();
  public event AnimationCompleteHandler AnimationComplete;
  private CorrectAngle angler;
  private bool isRevert = false;
  public string symbolName;  // used in generated animations where animation name has to match symbol

  // Each player's own Awake is the one Unity calls, so each calls this first.
  protected void Awake() {
    angler = GetComponent<CorrectAngle>();
  }

  /// <summary>
  /// Rotates 180° about the local Y axis only when the value changes, so repeated sets cannot flip
  /// it twice.
  /// </summary>
  public bool revert {
    get {
      return isRevert;
    }
    set {
      if (isRevert == value) return;
      isRevert = value;
      this.transform.Rotate(0, 180, 0, Space.Self);
      if (angler != null) {
        angler.revert = isRevert;
      }
    }
  }

  public void Completed() {
    AnimationComplete?.Invoke();
  }
}
