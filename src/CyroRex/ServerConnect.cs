/*
 * Sends strings and local files to a fixed upload endpoint as form posts, running each request as
 * a coroutine on the scene instance captured in Awake. The static methods are the entry points, so
 * the component must have woken before any of them is called. UploadData and SendFile report the
 * response text or the error through the static events DataUploaded and
 * FailedWhenConnectingWithServer, while UploadDataToWWW only prints the outcome.
 */
using UnityEngine;
using System.Collections;

namespace CyroRex
{
	public class ServerConnect : MonoBehaviour
	{
		static string settingsData;
		static string settingsDataTrailer;

		private static readonly string URL = "http://test.uploads.example/FileUpload.php";

		private static ServerConnect instance;

		private void Awake()
		{
			// Holds the most recently woken instance; the static coroutine starters depend on it.
			instance = this;
		}

		public static void SaveOnServer(string data, string fileName) {
			//save web avaiable levels - user levels
			instance.StartCoroutine (UploadDataToWWW(data, fileName));
		}

		private static IEnumerator UploadDataToWWW(string data, string fileName)
		{
			WWWForm form = new WWWForm();
			System.DateTime dtime = System.DateTime.Now;
			System.TimeSpan time_now = dtime.TimeOfDay;
			Debug.LogWarning (time_now.ToString () + fileName);
			// The posted name is the current time of day followed by fileName.
			form.AddField("fileName", System.DateTime.Now.TimeOfDay.ToString () +  fileName);				
			form.AddField("data", data);

			WWW upload = new WWW(URL, form);

			yield return upload;

			if (upload.error != null) {			
				print ("Error submitting XML: " + upload.error);
			} else {
				print ("data was successfully posted!" + upload.text);
			}
		}

		public static void UploadData( WWWForm _form,  string _url ) {
			instance.StartCoroutine(UploadDataCoroutine(_form, _url));
		}

		private static IEnumerator UploadDataCoroutine(WWWForm _form, string _url )
		{			
			WWW upload = new WWW (_url, _form);

			yield return upload;

			// Some error
			if (upload.error != null)
			{
				Debug.Log("Error submitting XML: " + upload.error);
				OnConnectionFailed (upload.error);
			}
			else // Data upload success
			{
				Debug.Log("data was successfully posted! " + upload.text);
				OnDataUploaded (upload.text);
			}
		}

		public static void UploadFile(string filePath, string fileName, string fileExtension, string _mimeType) {		

			// Unlike the other starters, this one does nothing when no instance exists yet.
			if(instance != null)
				instance.StartCoroutine( SendFile(filePath, fileName, fileExtension,_mimeType));	
		}

		static IEnumerator SendFile (string filePath, string fileName, string fileExtension, string _mimeType) {
			filePath = filePath.Replace ("\\", "/");
			WWW www = new WWW ("file://" + filePath+fileName+fileExtension);
			yield return www;
			Debug.LogWarning (filePath + fileName + fileExtension);
			// create the form
			WWWForm form = new WWWForm ();
			form.AddField ("action", "level upload");
			// The uploaded file name is the current date and time, an underscore, then fileName
			// and fileExtension.
			form.AddBinaryData ("file", www.bytes,
				System.DateTime.Now.ToString () + "_" + fileName + fileExtension, _mimeType);

			// send the request
			WWW upload = new WWW (URL, form);
			yield return upload;
			if (upload.error == null) {
				Debug.Log (upload.text);
				OnDataUploaded (upload.text);
			} else {
				Debug.Log ("Error during upload: " + upload.error);
				OnConnectionFailed (upload.error);
			}
		}

		public	static event System.Action<string> DataUploaded;
		
		static void OnDataUploaded( string download)
		{
			// Copying the delegate first means a handler removed between the null check and the
			// call cannot cause a null invocation.
			System.Action<string> handler = DataUploaded;
			if (handler != null)
				handler(download);
		}

		public	static event System.Action<string> FailedWhenConnectingWithServer;

		static void OnConnectionFailed( string download)
		{
			System.Action<string> handler = FailedWhenConnectingWithServer;
			if (handler != null)
				handler(download);
		}

	}
}
