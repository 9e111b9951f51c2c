/*
 * Animates a board window in and out. Show slides background blocks in from offsets cached in
 * Awake, fades and drops other elements, and arms a timer. Hide shrinks and spins the window and
 * stores its tweeners, so that Update can reset them once the timer runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

	public class BoardTween : ShowHideTweener {
		public GameObject[] BackgroundBlocks;
		public GameObject[] FadeElements;
		public GameObject[] TweenDownElements;
		private Vector3[] startPostion;
		private Vector3[] tweenPostion;
		private List<UITweener> HideTweeners = new List<UITweener>();
		private long tmr;

		private void Awake(){
			int i = BackgroundBlocks.Length;
			startPostion = new Vector3[i];
			tweenPostion = new Vector3[i];
			for (int k = 0; k < i; k++) {
				startPostion[k] = BackgroundBlocks[k].transform.localPosition;
			}
			for (int p = 0; p < startPostion.Length; p++) {
				// Each off-screen start is 1400 to the left and stepped vertically by index: block
				// 0 gets +170 and block 3 gets -40.
				tweenPostion[p] = startPostion[p] + new Vector3(-1400f, 170 - p * 70, 0f);
			}
		}

		private void Update(){
			// Fires once, two Clocks units after Show; zeroing tmr stops it from repeating.
			if ((tmr > 0) && (tmr < Clocks.time)) {
				tmr = 0;
				foreach (UITweener i in HideTweeners) {
					i.StopAllCoroutines();
					i.Reset();
				}
				transform.localScale = Vector3.one;
				transform.localRotation = Quaternion.identity;
				SendMessage("OnShow", SendMessageOptions.DontRequireReceiver);
			}
		}

		public override void Show() {
			tmr = Clocks.time + 2;
			foreach (UITweener t in HideTweeners) {
				t.Reset();
			}
			transform.localScale = Vector3.one;
			transform.localRotation = Quaternion.identity;
			// Only the first window to open turns on the dark background fill; later windows just
			// take over currentWindow.
			if (!GUID.currentWindow) {
				GUID.instance.BgFill.gameObject.SetActive(true);
				GUID.instance.blackScreen = true;
			}
			GUID.currentWindow = gameObject;
			int i = FadeElements.Length;
			for (int k = 0; k < i; k++) {
				// Each widget in an active element fades from 0 to 1 over 0.5, after a 0.5 delay.
				if (FadeElements[k].activeSelf) {
					UIWidget[] r = FadeElements[k].GetComponentsInChildren<UIWidget>();
					foreach (UIWidget  l in r) {
						l.alpha = 0f;
						TweenAlpha a = TweenAlpha.Begin(l.gameObject, 0.5f, 1f);
						a.from = 0f;
						a.delay = 0.5f;
					}
				}
			}
			i = BackgroundBlocks.Length;
			for (int k = 0; k < i; k++) {
				TweenPosition tw = TweenPosition.Begin(BackgroundBlocks[k], 0.4f, startPostion[k]);
				tw.from = tweenPostion[k];
				tw.method = UITweener.Method.EaseOut;
			}
			i = TweenDownElements.Length;
			for (int k = 0; k < i; k++) {
				float f = UnityEngine.Random.value;
				// A random f in [0,1] sets both speed and height: f = 0.5 gives a drop of 0.45
				// from 150 units above.
				TweenPosition tw = TweenPosition.Begin(TweenDownElements[k], 0.3f + 0.3f * f, TweenDownElements[k].transform.localPosition);
				tw.from = TweenDownElements[k].transform.localPosition + new Vector3(0f, 100f+100f * f, 0f);
				tw.delay = 0.5f;
				tw.method = UITweener.Method.BounceIn;
			}
		}

		public override void Hide() {
			HideTweeners.Clear();
			TweenScale shrink = TweenScale.Begin(gameObject, 1f, new Vector3(0.1f, 0.1f, 0.1f));
			shrink.method = UITweener.Method.EaseIn;
			HideTweeners.Add(shrink);
			// This quaternion is a half turn about z, and OnHide is sent to this object when the
			// turn ends.
			TweenRotation turn = TweenRotation.Begin(gameObject, 1f, new Quaternion(0f, 0f, 1f, 0f));
			turn.method = UITweener.Method.EaseIn;
			turn.callWhenFinished = "OnHide";
			turn.eventReceiver = gameObject;
			HideTweeners.Add(turn);
			if (GUID.currentWindow == gameObject) {
				TweenAmount t= TweenAmount.Begin(GUID.instance.BgFill.gameObject, 0.7f, 0f);
				t.from = 1f;
				t.onFinished = t_ => {
					GUID.instance.BgFill.fillAmount = 1f;
					GUID.instance.BgFill.gameObject.SetActive(false);
					GUID.instance.blackScreen=false;
					GUID.currentWindow=null;
				};
				HideTweeners.Add(t);
			}
		}
	}
