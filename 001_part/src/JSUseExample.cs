/*
 * Shows a Connect button that sends ConnectToPlaySertivce to every script on this GameObject, and
 * logs the connect and disconnect events sent back.
 */
using UnityEngine;

public class JSUseExample : MonoBehaviour {

	public void OnGUI() {
		// GUI.Button is true only in the frame of the click, so each click sends one message.
		if (GUI.Button(new Rect(10, 70, 200, 70), "Connect"))
		    gameObject.SendMessage("ConnectToPlaySertivce");
	}

	public void PlayerConnectd() {				//PlayerConnectd Event Handler
        Debug.Log("Player Connected Event received");
	}

	public void PlayerDisconected() { 			//PlayerDisconected Event Handler
        Debug.Log("Player Disconected Event received");
    }


}
