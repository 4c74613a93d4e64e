/*
 * Runs a head-photo settings panel. At start it loads a saved JPEG from persistent storage into
 * the head image and wires click handlers to the close, head-photo, confirm and cancel controls.
 * Tapping the head photo swaps the main UI for the photo panel. Takephoto starts a coroutine that
 * waits for the frame to render, then copies a 512x512 square from the screen centre and shows it
 * in both images. It also writes that square to the same file Start reads. Rollback switches
 * Vuforia between the front and back cameras.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class PhotoBtn : MonoBehaviour {
	GameObject close3;      //关闭检测完成结果
	GameObject takePhoto;	//拍个照训练下
	public GameObject MainUI;
	public GameObject PhotoPlane;    //拍照UI
	public RawImage headPhoto;
	public RawImage currentPhoto;
	// 拍照UI按钮
	public GameObject btn_ok;
	public GameObject btn_canel;
	/// <summary>
	/// False means the back camera is active; each Rollback call flips it.
	/// </summary>
	bool isRollback;                 //是否回滚到前摄像头
	void Start () {
		string path = Application.persistentDataPath + "/headPic.jpg";
		Debug.LogError(Application.persistentDataPath);
		if (System.IO.File.Exists (path)) {
			// The 512x512 size is only initial; LoadImage resizes the texture to the decoded
			// image.
			Texture2D tex = new Texture2D (512, 512);
			tex.LoadImage (System.IO.File.ReadAllBytes (path));
			headPhoto.texture = tex;
		}
		// These are looked up by hierarchy path, so renaming them breaks the listener hookups
		// below.
		close3 = GameObject.Find ("Canvas/BG/Seting/SetMain/close");
		takePhoto = GameObject.Find ("Canvas/BG/Seting/SetMain/headPhoto");
		EventTriggerListener.Get (close3).onClick = Close;
		EventTriggerListener.Get (takePhoto).onClick = TakePhotos;
		EventTriggerListener.Get (btn_ok).onClick = Back;
		EventTriggerListener.Get (btn_canel).onClick = Btn_canelClik;
	}
	void TakePhotos(GameObject go){
		MainUI.SetActive (false);
		PhotoPlane.SetActive (true);
	}
	/// <summary>
	/// 保存按钮
	/// </summary>
	/// <param name="o"></param>
	public void Back(GameObject o){
		currentPhoto.gameObject.SetActive (false);
		MainUI.SetActive (true);
		PhotoPlane.SetActive (false);
	}
	/// <summary>
	///  取消
	/// </summary>
	/// <param name="o"></param>
	void Btn_canelClik(GameObject o){
		currentPhoto.gameObject.SetActive (false);
	}

	void Close(GameObject go){
		SceneManager.LoadScene ("Menu");
	}
		
	/// <summary>
	/// 拍屏幕保存为UI
	/// </summary>
	public void Takephoto(){
		StartCoroutine (getTexture ());
	}
	/// <summary>
	/// 截取屏幕一张图
	/// </summary>
	/// <returns>The texture.</returns>
	public IEnumerator getTexture()
	{
		Resources.UnloadUnusedAssets ();
		// ReadPixels needs the finished frame, so capture waits until rendering ends.
		yield return new WaitForEndOfFrame ();

		Texture2D screenShot = new Texture2D (512, 512, TextureFormat.RGB24,false);
		//读取屏幕像素信息并存储为纹理数据，
		screenShot.ReadPixels (new Rect((Screen.width/2-256) , (Screen.height/2-256 ), 512 , 512), 0, 0,false);//这个地方说明获得（0,0）位置的进行截图
		screenShot.Apply();
		currentPhoto.texture = screenShot;
		currentPhoto.gameObject.SetActive (true);
		headPhoto.texture = screenShot;
		byte[] bytes = screenShot.EncodeToJPG ();

		System.IO.File.WriteAllBytes (Application.persistentDataPath+"/headPic.jpg",bytes);
		// Compression happens after encoding, so the saved JPEG comes from the uncompressed
		// pixels.
		screenShot.Compress (true);
	}
		
	public void Rollback(){
		if (!isRollback) {
			var front = Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT;
			// The camera is stopped and deinitialised before it is reinitialised with the other
			// direction.
			Vuforia.CameraDevice.Instance.Stop ();
			Vuforia.CameraDevice.Instance.Deinit ();
			Vuforia.CameraDevice.Instance.Init (front);
			Vuforia.CameraDevice.Instance.Start ();
			isRollback = true;
		} else {
			var back = Vuforia.CameraDevice.CameraDirection.CAMERA_BACK;
			Vuforia.CameraDevice.Instance.Stop ();
			Vuforia.CameraDevice.Instance.Deinit ();
			Vuforia.CameraDevice.Instance.Init (back);
			Vuforia.CameraDevice.Instance.Start ();
			isRollback = false;
		}
	}
	// Update is called once per frame
	void Update () {
		
	}
}
