/*
 * Builds and opens an email share of the current wardrobe configuration. On a tap it checks that
 * at least one product exists and takes the full config text as the HTML body. It then asks
 * EmailSnaps to capture snapshots and, in that callback, writes two of them as PNG files under the
 * persistent data path. Those files are attached to a native mail composer that is then shown. The
 * shareInProgress flag blocks repeat taps until the callback finishes, and ResizeImage scales a
 * texture down to a width limit held in the shared m_MaxWidth field.
 */
using UnityEngine;
using System.IO;
using System;
using VoxelBusters.NativePlugins;
using System.Collections.Generic;

public class SocialNetworkingScript : Singleton<SocialNetworkingScript> {
    /// <summary>
    /// Initial value of m_CurImageFile.
    /// </summary>
    protected const string DEFAULT_IMAGE_FILE = "SnapShot.png";

    [SerializeField]
    protected UnityEngine.UI.RawImage m_DebugTex;

	private string shareMedium;
	/// <summary>
	/// Set before the snapshot request and cleared only at the end of its callback, so taps made
	/// while the capture is pending do nothing.
	/// </summary>
	private bool shareInProgress;
	protected Texture2D m_CombinedImage;
    protected Texture2D _snapShotResized;
	[SerializeField]
    protected int m_MaxWidth = 512;
    protected string m_CurImageFile = DEFAULT_IMAGE_FILE;
    /// <summary>
    /// Write-only: callers can change the limit but cannot read it through this property.
    /// </summary>
    public int MaxWidth { set { m_MaxWidth = value; } }

	public void EmailBtnTapped()
	{
		if(!shareInProgress)
		{
			// 'COMING SOON' CHECK
			if(Singleton<ConfigManager>.Instance.GetProductList().Length < 1)
			{
				Singleton<DlgManager>.Instance.ShowToastMessage("Please add a section first to share wardrobes");
				return;
			}

			shareMedium = "Email";
            shareInProgress = true;

			// Read before the capture starts and closed over by the callback, where it becomes the
			// mail body.
			string emailMsg = Singleton<ConfigManager>.Instance.GetFullConfig();
			Debug.Log("Email msg: " + emailMsg);

            m_MaxWidth = 1024;
            // Everything below runs only when EmailSnaps calls back after capturing, not during
            // this tap.
            Singleton<EmailSnaps>.Instance.TakeSnaps(() =>
            {
                List<string> tempPathList = new List<string>();
            
                m_MaxWidth = 1024;
    
                // True when either Image1 or Image3 is missing. Only when both exist does the code
                // below build the combined texture.
                bool singleView = (Singleton<EmailSnaps>.Instance.Image1 == null || Singleton<EmailSnaps>.Instance.Image3 == null);
                // Each attachment prefers the first image of its pair and falls back to the
                // second: Image1 else Image3, and Image2 else Image4.
                Texture2D emailSnap1 = Singleton<EmailSnaps>.Instance.Image1 ?? Singleton<EmailSnaps>.Instance.Image3;
                Texture2D emailSnap2 = Singleton<EmailSnaps>.Instance.Image2 ?? Singleton<EmailSnaps>.Instance.Image4;
                
                
                //Interiors
                byte[] bytes = emailSnap1.EncodeToPNG();
                //Clean up
                DestroyImmediate(emailSnap1);
                // The source texture is already destroyed here, so only the encoded bytes remain
                // until they are written.
                Resources.UnloadUnusedAssets();
                
                string fileName = "Interiors.png";
                string saveLocation = Application.persistentDataPath + "/" + fileName;
                // WriteAllBytes replaces any existing Interiors.png, so each share overwrites the
                // previous attachment file.
                File.WriteAllBytes(saveLocation, bytes);
                bytes = null;
                //Clean up
                GC.Collect();
    
                //Exteriors
                byte[] bytes1 = emailSnap2.EncodeToPNG();
                //Clean up
                DestroyImmediate(emailSnap2);
                Resources.UnloadUnusedAssets();
                
                string fileName1 = "Exteriors.png";
                string saveLocation1 = Application.persistentDataPath + "/" + fileName1;
                // Same overwrite rule for Exteriors.png.
                File.WriteAllBytes(saveLocation1, bytes1);
                //Clean up
                bytes1 = null;
                GC.Collect();
                    
                //Mail variables
                MailShareComposer mail_composer  = new MailShareComposer();
                mail_composer.m_NoAttachments = false;
                // The body is the config text, sent as HTML.
                mail_composer.IsHTMLBody =true;
                
                mail_composer.ToRecipients = new string[]{"wardrobes+android-share@homestead-store.example"};
                mail_composer.Subject = "Homestead Wardrobes";
                mail_composer.Body = emailMsg;
                tempPathList.Add(saveLocation);
                tempPathList.Add(saveLocation1);
                // Attachments are passed as file paths, with Interiors first and Exteriors second.
                mail_composer.AttachMultipleImages(tempPathList.ToArray());

                if(!singleView)
                {
                    //Merge the pictures together for iOS
                    m_CombinedImage = new Texture2D(Singleton<EmailSnaps>.Instance.Image3.width * 2, Singleton<EmailSnaps>.Instance.Image3.height * 2);
                    m_CombinedImage.SetPixels(Singleton<EmailSnaps>.Instance.Image3.width, 0, Singleton<EmailSnaps>.Instance.Image3.width, Singleton<EmailSnaps>.Instance.Image3.height, Singleton<EmailSnaps>.Instance.Image3.GetPixels());
                    DestroyImmediate(Singleton<EmailSnaps>.Instance.Image3);
                    
                    m_CombinedImage.SetPixels(Singleton<EmailSnaps>.Instance.Image4.width, Singleton<EmailSnaps>.Instance.Image4.height, Singleton<EmailSnaps>.Instance.Image4.width, Singleton<EmailSnaps>.Instance.Image4.height, Singleton<EmailSnaps>.Instance.Image4.GetPixels());
                    DestroyImmediate(Singleton<EmailSnaps>.Instance.Image4);
                }
    
                // EmailSnaps is cleared only after every image it held has been read.
                Singleton<EmailSnaps>.Instance.ClearSnaps();
                Resources.UnloadUnusedAssets();
                GC.Collect();
                
                DestroyImmediate(m_CombinedImage);
                m_CombinedImage = null;
    
                Resources.UnloadUnusedAssets();
                GC.Collect();
    
                // The view is shown with OnFinishedSharing as its callback. The share is logged to
                // analytics straight afterwards, whatever the user then does.
                NPBinding.Sharing.ShowView(mail_composer, OnFinishedSharing);
                Singleton<AnalyticsManagerV3>.Instance.LogSocialShare(shareMedium, "Share");
                // Cleared once the view is requested, not when OnFinishedSharing reports a result.
                shareInProgress = false;
            }, true);
		}
	}

	//Closure callback 
	private void OnFinishedSharing(eShareResult _result)
	{
		// The share result is only logged.
		Debug.Log("Is email composer opened : " + _result);
	}

    /// <summary>
    /// maxWidth 0 means use m_MaxWidth. A narrower texture comes back unchanged; otherwise a copy
    /// is scaled bilinearly with the aspect ratio kept, so 2048x1536 with a limit of 1024 gives
    /// factor 0.5 and 1024x768. A texture exactly at the limit is still copied, at factor 1.
    /// </summary>
    public Texture2D ResizeImage(Texture2D snapShot, int maxWidth = 0)
    {
        if(maxWidth == 0)
            maxWidth = m_MaxWidth;

        //Resize to m_MaxWidth
        if(snapShot.width < maxWidth)
            return snapShot;

        float scaleFactor = maxWidth / (float)snapShot.width;
        float widthNew = snapShot.width * scaleFactor;
        float heightNew = snapShot.height * scaleFactor;
        
        // Scaling works on a clone kept in _snapShotResized, so the input texture is left as it
        // was. The field is overwritten on every call.
        _snapShotResized = Instantiate(snapShot);

        TextureScale.Bilinear(_snapShotResized, (int)widthNew, (int)heightNew);

        //Clean up
        Singleton<ScreenShotManager>.Instance.Clear();

        return _snapShotResized;
    }
}
