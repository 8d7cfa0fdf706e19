using UnityEngine;
using UnityEngine.UI;
using DalraVo.Crosspromotion;

public class AMRDemoScript : MonoBehaviour {
    public Button showRewardedButton;

    private int buttonWidth = 250;
    private int buttonHeight = 100;
    private int buttonPadding = 20;
    
    GUIStyle guiStyle = new GUIStyle();

    // Use this for initialization
    void Start ()
    {
    }
	
    // Update is called once per frame
    void Update () {

    }

    void OnGUI()
    {
        guiStyle.fontSize = 50;
        guiStyle.alignment = TextAnchor.MiddleCenter;

        GUI.Label(new Rect(0, 30, Screen.width, 60), "ADMOST Unity Demo", guiStyle);

        // Banner
        if (GUI.Button(new Rect(Screen.width / 2 - buttonWidth - buttonPadding, Screen.width / 2 - 5,
                buttonWidth, buttonHeight), "Show Banner"))
            {
            }

        if (GUI.Button(new Rect(Screen.width / 2 - buttonWidth - buttonPadding, Screen.width / 2 + buttonHeight + 5,
                buttonWidth, buttonHeight), "Hide Banner"))
            {
            }

        // Interstitial
        if (GUI.Button(new Rect(Screen.width / 2 + buttonPadding, Screen.width / 2 - 5,
                buttonWidth, buttonHeight), "Show Interstitial"))
            {
            }

        // Video
        if (GUI.Button(new Rect(Screen.width / 2 + buttonPadding, Screen.width / 2 + buttonHeight + 5,
                buttonWidth, buttonHeight), "Show Rewarded"))
            {
            }


        if (GUI.Button(new Rect(Screen.width / 2 - buttonWidth - buttonPadding, Screen.width / 2 + 2 * buttonHeight + buttonPadding,
            (buttonWidth + buttonPadding) * 2, buttonHeight), "Start Test Suite"))
            {
                Debug.Log("<AMRSDK> startTestSuite called");
            }
    }

	void OnApplicationPause(bool paused)
	{
	}

	void OnApplicationQuit()
	{
	}
	
	// BANNER
	public void onBannerReady(string networkName)
	{
		Debug.Log("<AMRSDK> onBannerReady: " + networkName);
	}

	// INTERSTITIAL
	public void OnInterstitialReady(string networkName)
	{

	}
	public void OnInterstitialShow(string message)
	{
		Debug.Log("<AMRSDK> OnInterstitialShow");
	}
	public void OnInterstitialFail(string error)
	{
		Debug.Log("<AMRSDK> OnInterstitialFail: " + error);
	}
	public void OnInterstitialDismiss(string message)
	{
		Debug.Log("<AMRSDK> OnInterstitialDismiss: " + message);
	}

	// VIDEO
	public void OnVideoReady(string networkName)
	{

	}
	public void OnVideoShow(string message)
	{
		Debug.Log("<AMRSDK> OnVideoShow");
	}
	public void OnVideoDismiss(string message)
	{
		Debug.Log("<AMRSDK> - OnVideoDismiss");
	}
	public void OnVideoComplete(string message)
	{
		Debug.Log("<AMRSDK> - OnVideoComplete");
	}
	public void OnVideoFail(string reason)
	{
		Debug.Log("<AMRSDK> - OnVideoFail called and reason is : " + reason);
	}
}
