using UnityEngine;

/// <summary>
/// Handles the single in-app purchase that removes ads. A tap starts the purchase, and the button
/// shows a loading sprite with its colliders disabled until a purchase event arrives. Success hides
/// the ads button, stores 'ShowAdvs' as 'false' and marks the ad manager premium; cancel, refund
/// and failure all restore the button. Static flags limit billing init to one call per run and
/// carry the in-progress state across re-enables.
/// </summary>
public class InAppAndroid : MonoBehaviour {

	public static bool isBuyInProgress = false;


	public GameObject adsBtn;
	public SpriteRenderer adsBtnRenderer;
	public Sprite defBtn;
	public Sprite loadingBtn;

	public static bool isInited = false;

	void Awake(){
		if(PlayerPrefs.HasKey("ShowAdvs")){
			// On first launch the button is left as it is; afterwards it is shown only when the
			// stored string equals 'true' exactly.
			adsBtn.SetActive(PlayerPrefs.GetString("ShowAdvs")=="true");
		}else{
			PlayerPrefs.SetString("ShowAdvs","true");
		}
	}

	// Use this for initialization
	void Start () {


		if(isInited==false)
		{
			isInited = true;
			string key = "YOUR_BASE64_PUBLIC_KEY";
			IABAndroid.init(key);
		}
	}

	private void OnPurchuseNoAds(){
		isBuyInProgress = true;
		adsBtnRenderer.sprite = loadingBtn;
		collider2D.enabled=false;
		IABAndroid.purchaseProduct("remove_advertising");
	}


	void OnEnable(){
		// Listen to all impoortant purchase events
		IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
		// Refunds and failures share the cancel handler, so all three reset the button.
		IABAndroidManager.purchaseRefundedEvent += purchaseCancelledEvent;
		IABAndroidManager.purchaseFailedEvent += purchaseCancelledEvent;
		IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;

		adsBtnRenderer.sprite = (isBuyInProgress == true)?loadingBtn : defBtn;
		adsBtn.collider2D.enabled = !isBuyInProgress;
		collider2D.enabled = (isBuyInProgress == true)?false : true;
	}
	
	
	/// <summary>
	/// Removing the same handlers keeps disabled instances from receiving purchase callbacks.
	/// </summary>
	void OnDisable(){
		// Remove all event handlers
		IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
		IABAndroidManager.purchaseRefundedEvent -= purchaseCancelledEvent;
		IABAndroidManager.purchaseFailedEvent -= purchaseCancelledEvent;
		IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
	}


	void purchaseSucceededEvent( string productId )
	{
		Debug.Log( "purchaseSucceededEvent: " + productId );

		OnPurchaseSucceeded();
	}
	
	
	void purchaseCancelledEvent( string productId )
	{
		Debug.Log( "purchaseCancelledEvent: " + productId );
		
		OnPurchaseRefunded();
	}

	void transactionsRestoredEvent()
	{
		Debug.Log( "transactionsRestoredEvent" );
	}

	
	public void OnPurchaseRefunded(){
		isBuyInProgress = false;
		adsBtnRenderer.sprite = defBtn;
		adsBtn.collider2D.enabled = true;
		collider2D.enabled = true;
	}

	private void OnPurchaseSucceeded(){
		isBuyInProgress = false;
		PlayerPrefs.SetString("ShowAdvs","false");
		adsBtn.SetActive(false);
		AdmobManager.instance.Hide();
		AdmobManager.instance.isPremium = true;
	}
}
