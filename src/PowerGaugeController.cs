/*
 * Shared power bar. Add raises barValue by addend, and each Update clamps it to 0 to 1, switches
 * the charge clip's frame at either bound and eases the bar's x scale toward it.
 */
using UnityEngine;

public class PowerGaugeController : MonoBehaviour {

	private static PowerGaugeController __instance;

	public GameObject bar;
	public float barValue;
	public float addend = 0.1f;
	public float barSpeed = 5.0f;
	public MovieClip chargeMc;
	
	public static PowerGaugeController GetInstance(){
		return __instance;
	}
	
	void Awake () {
		__instance = this;	
	}
	
	void Start(){
		chargeMc.gotoAndStop(0);
	}
	
	void Update(){

		if(barValue < 0.0f) {
			barValue = 0.0f;
			chargeMc.gotoAndStop(0);
		} else if(barValue > 1.0f) {
			barValue = 1.0f;
			chargeMc.gotoAndStop(1);
		}

		Vector3 scale = bar.transform.localScale;
		scale.x = barValue;
		// With barSpeed 5 at 50 fps, the bar closes 10% of the remaining gap each frame.
		bar.transform.localScale = Vector3.Lerp(bar.transform.localScale, scale, barSpeed * Time.deltaTime);

	}
	
	public void Add() {
		barValue += addend;
	}
	
	public void Reset() {
		barValue = 0;
		chargeMc.gotoAndStop(0);
	}
	
	/// <summary>
	/// Can be true before Update clamps a value above 1.
	/// </summary>
	public bool IsFull() {
		return (barValue >= 1.0f);
	}

}
