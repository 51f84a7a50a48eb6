// Plain stand-in for the ad service: no ads exist here, it prints what was asked.
using UnityEngine;

public class AdmobManager : MonoBehaviour {

	public static AdmobManager instance;
	public bool isPremium = false;

	void Awake() {
		instance = this;
	}

	public void ShowRequetedInterstita() {
		if (!isPremium) print("ads: interstitial");
	}

	public void Hide() {
		print("ads: hidden");
	}
}
