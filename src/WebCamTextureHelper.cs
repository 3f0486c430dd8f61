/*
 * Shows a live camera feed on this object's mesh. Start rotates the object 90 degrees about z and
 * runs a coroutine that plays the first device whose facing matches requestIsFrontFacing.
 * GetTexture and SeriousPhotoes both wait for the frame to finish, read a screen region and encode
 * it to PNG: the first does this once and then plays the feed again, the second repeats every 0.3
 * s until stopped.
 */
using UnityEngine;
using System.Collections;


public class WebCamTextureHelper : MonoBehaviour {

	public string requestDeviceName;
	public int requestWidth = 640;
	public int requestHeight = 480;
	public bool requestIsFrontFacing = true;

    private WebCamTexture webCamTexture;

	private WebCamDevice webCamDevice;

	public Transform mask;

    void Start()
	{
		StartCoroutine (start ());
		transform.Rotate (new Vector3 (0, 0, 90));
	}

	public void Capture(SpriteTouch spriteTouch)
	{
	}

	public IEnumerator start()
	{
		// Waits one frame before querying devices.
		yield return 0;
        Debug.Log("WebCamTextureHelper.start");
        Debug.Log("WebCamTextureHelper.start1");
        Debug.Log("WebCamTextureHelper.start4");
        Debug.Log("WebCamTextureHelper.start2: " + WebCamTexture.devices.Length);

		WebCamDevice[] devices = WebCamTexture.devices;
		// If no device matches, webCamTexture stays null and the mask is left unchanged.
		for (int i = 0; i < devices.Length; i++) {
            Debug.Log ("WebCamTextureHelper.start3: " + i);

			if (WebCamTexture.devices[i].isFrontFacing == requestIsFrontFacing)
			{
                Debug.Log("WebCamTextureHelper.start isFrontFacing");
				webCamDevice = WebCamTexture.devices[i];
				// Width, height and 30 fps are requests; the device may deliver other values.
				webCamTexture = new WebCamTexture(webCamDevice.name, requestWidth, requestHeight, 30);
				requestDeviceName = devices[i].name;
				webCamTexture.Play();
				GetComponent<MeshRenderer> ().material.mainTexture = webCamTexture;
				mask.gameObject.SetActive(true);
				break;
            }
		}
	}

	public IEnumerator GetTexture()
	{
		yield return new WaitForEndOfFrame();

		Texture2D texture = new Texture2D(400, 300);
		// The region starts 200 pixels left of and 50 pixels below the screen centre.
		texture.ReadPixels(new Rect(Screen.width / 2 - 200, Screen.height / 2  -50, 360, 300), 0, 0, false);
		texture.Apply();
		byte[] pngBytes = texture.EncodeToPNG();
		Destroy(texture);
		webCamTexture.Play();
	}

	public IEnumerator SeriousPhotoes()
	{
		while (true) 
		{
			yield return new WaitForEndOfFrame ();
			Texture2D texture = new Texture2D (400, 300, TextureFormat.RGB24, true);	
			texture.ReadPixels (new Rect (Screen.width / 2 - 180, Screen.height / 2 - 50, 360, 300), 0, 0, false);
			texture.Apply ();
			print(texture);
			byte[] pngBytes = texture.EncodeToPNG ();
			Destroy (texture);
			// Waits 300 ms between photos without blocking the main thread.
			yield return new WaitForSeconds (0.3f);
		}
	}
}
