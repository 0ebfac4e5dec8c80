/*
 * Captures up to four resized screenshots of the room for sharing, and stages walls, props,
 * interiors, camera and reflection probe for each shot. TakeSnaps clears old results and starts a
 * coroutine. The coroutine loads a cubemap, aims the camera, and asks ScreenShotManager for the
 * first shot. Each OnSnapTaken handler stores its image, changes the scene, and schedules the next
 * shot, so the handlers must run in order 1→2→3→4. The last handler to run restores the scene and
 * invokes the stored callback. When the capture is an email share, results stay as Texture2D
 * objects; otherwise they are kept only as PNG bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class EmailSnaps : Singleton<EmailSnaps>
{
    /// <summary>
    /// Padding added to the run length and the camera height in UpdateCornerCameraForSnaps before
    /// the camera distance is worked out.
    /// </summary>
    [SerializeField]
    protected float m_HorizontalDamp, m_VerticalDamp;
    [SerializeField]
    protected ReflectionProbe m_MainProbe;
    /// <summary>
    /// Resources path of the cubemap that replaces the main probe's baked texture while shots are
    /// taken.
    /// </summary>
    [SerializeField]
    protected string m_CubemapPath;
    /// <summary>
    /// Holds the loaded cubemap until ResetCameraSettings unloads it and clears the field.
    /// </summary>
    protected Texture	m_ScreenGrabCubeMap;
    /// <summary>
    /// Cached in Start so ResetCameraSettings can put the probe back.
    /// </summary>
    protected Texture	_origReflectionProbeCubeMap;

    /// <summary>
    /// PNG bytes of each shot. These are filled only when the share is not an email, and stay null
    /// for shots that were skipped.
    /// </summary>
    protected byte[]		m_ImageData1, m_ImageData2, m_ImageData3, m_ImageData4;
    /// <summary>
    /// Resized textures of each shot. They survive only for an email share, because otherwise they
    /// are destroyed right after encoding.
    /// </summary>
    protected Texture2D		m_Image1, m_Image2, m_Image3, m_Image4;
    protected VoidDelegate  m_Callback;
    /// <summary>
    /// Picks which storage form is kept: textures when true, PNG bytes when false.
    /// </summary>
    protected bool          _isEmailShare;

    public byte[] ImageData1
    {
        get { return m_ImageData1; }
    }

    public byte[] ImageData2
    {
        get { return m_ImageData2; }
    }

    public byte[] ImageData3
    {
        get { return m_ImageData3; }
    }

    public byte[] ImageData4
    {
        get { return m_ImageData4; }
    }

    public Texture2D Image1
    {
        get { return m_Image1; }
    }

    public Texture2D Image2
    {
        get { return m_Image2; }
    }

    public Texture2D Image3
    {
        get { return m_Image3; }
    }

    public Texture2D Image4
    {
        get { return m_Image4; }
    }

    // Use this for initialization
    void Start()
    {
        // The probe must exist at Start; any probe texture set later is not captured here.
        _origReflectionProbeCubeMap = m_MainProbe.customBakedTexture;
    }

    /// <summary>
    /// Stores the callback and mode for the handler chain. The callback is invoked once when the
    /// last shot completes, or earlier if later shots are skipped.
    /// </summary>
    public void TakeSnaps(VoidDelegate callBack, bool isEmailShare)
    {
        m_Callback = callBack;
        _isEmailShare = isEmailShare;
        // Frees textures from a previous capture before the new chain starts overwriting the
        // fields.
        ClearSnaps();

        StartCoroutine(TakeSnapsAfterFullScreen());

    }

    /// <summary>
    /// Frames corner-wardrobe layouts by placing the camera on the perpendicular of the line
    /// joining the two far ends of the L-shaped run, far enough to fit both its width and its
    /// height.
    /// </summary>
    void UpdateCornerCameraForSnaps2(Transform CWTransform)
    {
        float frontLength = (Mathf.Max(ConfigManager.Instance.TotalWidthFrontTop, ConfigManager.Instance.TotalWidthFrontBottom) + ConfigManager.Instance.CornerWardrobeWidth) * ConfigManager.Instance.MmToMtFactor;

        float sideLength = (Mathf.Max(Mathf.Max(ConfigManager.Instance.TotalWidthLeftTop, ConfigManager.Instance.TotalWidthLeftBottom), Mathf.Max(ConfigManager.Instance.TotalWidthRightTop, ConfigManager.Instance.TotalWidthRightBottom)) + ConfigManager.Instance.CornerWardrobeWidth) * ConfigManager.Instance.MmToMtFactor;

        // The back corner sits at the end of the side run, measured from the front wall at half
        // the room length.
        float backWardrobeZ = RoomResize.Instance.RoomLength * 0.5f - sideLength;

        Vector3 backCorner = new Vector3(0f, 0f, backWardrobeZ);
        // The X sign mirrors the layout to whichever side the front wall is anchored.
        backCorner += Vector3.right * RoomResize.Instance.RoomWidth * 0.5f * ((RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Left) ? -1 : 1);

        Vector3 rightCorner = new Vector3(0f, 0f, RoomResize.Instance.RoomLength * 0.5f);

        int anchor = (RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Left) ? -1 : 1;
        float rightDepthTempZ = anchor * (RoomResize.Instance.RoomWidth * 0.5f);

        // The right corner is the end of the front run along the front wall, measured inward from
        // the anchored side.
        rightCorner += Vector3.right * (rightDepthTempZ - anchor * frontLength);

        float diagonalLength = Mathf.Sqrt(Mathf.Pow(frontLength, 2f) + Mathf.Pow(sideLength, 2f));

        float fovRadian = 30f * Mathf.Deg2Rad;
        float vFovCorner = GUIManager.Instance.MainCamera.aspect * Mathf.Tan(fovRadian / 2f);

        // For example, a 2 m front and 1.5 m side give a 2.5 m diagonal. With aspect 1.778 the
        // divisor is 1.778·tan15°≈0.476, so tempDist≈1.25/0.476≈2.62 m.
        float tempDist = diagonalLength * 0.5f / vFovCorner;

        Vector3 p1 = rightCorner - backCorner;
        Vector3 normal = Vector3.zero;

        // The cross-product order is swapped per anchor so the normal flips with the mirrored
        // layout.
        if (RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Left)
            normal = Vector3.Cross(Vector3.up, p1);
        else
            normal = Vector3.Cross(p1, Vector3.up);

        normal.Normalize();

        Vector3 midP = (rightCorner + backCorner) * 0.5f;

        float tempHeight = ConfigManager.Instance.TotalHeight;
        // Only the top widths are checked; with none, the camera is lowered to half the configured
        // height.
        bool anyWardrobe = (ConfigManager.Instance.TotalWidthFrontTop != 0 || ConfigManager.Instance.TotalWidthLeftTop != 0 || ConfigManager.Instance.TotalWidthRightTop != 0);

        float camH = GUIManager.Instance.MainCamera.transform.position.y;
        if(!anyWardrobe)
            camH = tempHeight * ConfigManager.Instance.MmToMtFactor * 0.5f;

        float zoomHeight = (anyWardrobe) ? RoomResize.Instance.NewHeight : tempHeight;
        zoomHeight *= ConfigManager.Instance.MmToMtFactor;

        // With 30° vertical FOV, a 2.4 m height needs 1.2/tan15°≈4.48 m. That beats the 2.62 m
        // width distance, so height decides the distance.
        float tempHDist = zoomHeight * 0.5f / Mathf.Tan(fovRadian / 2f);

        float final_d = Mathf.Max(tempHDist, tempDist);

        Vector3 tempPos = midP + normal * final_d;

        GUIManager.Instance.MainCamera.transform.position = tempPos + (Vector3.up * camH);
        // The target is at camera height, so the view stays level.
        GUIManager.Instance.MainCamera.transform.LookAt(midP + (Vector3.up * camH));

    }

    /// <summary>
    /// Alternative corner framing that uses the law of sines. The camera is placed on a 45°
    /// diagonal from the corner wardrobe.
    /// </summary>
    void UpdateCornerCameraForSnaps(Transform CWTransform)
    {
        float frontLength = (Mathf.Max(ConfigManager.Instance.TotalWidthFrontTop, ConfigManager.Instance.TotalWidthFrontBottom) + ConfigManager.Instance.CornerWardrobeWidth) * ConfigManager.Instance.MmToMtFactor;
        float sideLength = (Mathf.Max(Mathf.Max(ConfigManager.Instance.TotalWidthLeftTop, ConfigManager.Instance.TotalWidthLeftBottom), Mathf.Max(ConfigManager.Instance.TotalWidthRightTop, ConfigManager.Instance.TotalWidthRightBottom)) + ConfigManager.Instance.CornerWardrobeWidth) * ConfigManager.Instance.MmToMtFactor;
        float fov = 15.0f * GUIManager.Instance.MainCamera.aspect;
        float gamma = 180f - 45f - fov;

        // The angles are 45°, fov and gamma, which sum to 180°. For aspect 1.6: fov=24°,
        // gamma=111°. With a 2 m run and 0.5 damp, 2.5·sin111°/sin24°≈2.5·0.934/0.407≈5.74 m.
        float d1 = (frontLength > sideLength ? frontLength + m_HorizontalDamp : sideLength + m_HorizontalDamp) * Mathf.Sin(gamma * Mathf.Deg2Rad) / Mathf.Sin(fov * Mathf.Deg2Rad);
        d1 = Mathf.Abs(d1);

        // Indexes the first product, so the product list must not be empty.
        float camHeight = ConfigManager.Instance.GetProductList()[0].Info.Height;
        bool anyWardrobe = (ConfigManager.Instance.TotalWidthFrontTop != 0 || ConfigManager.Instance.TotalWidthLeftTop != 0 || ConfigManager.Instance.TotalWidthRightTop != 0);
        float camH = GUIManager.Instance.MainCamera.transform.position.y;
        if(!anyWardrobe)
            camH = camHeight * ConfigManager.Instance.MmToMtFactor * 0.5f;
        float tempHeight = (camH + m_VerticalDamp) / Mathf.Tan(15f * Mathf.Deg2Rad);
        tempHeight = Mathf.Abs(tempHeight);

        d1 = Mathf.Max(d1, tempHeight);

        float hD = (RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Left) ? 1f : -1f;
        Vector3 dir = new Vector3(hD, 0f, -1f).normalized;
		GUIManager.Instance.MainCamera.transform.position = CWTransform.position + dir * d1 + Vector3.up * camH;
		GUIManager.Instance.MainCamera.transform.LookAt(CWTransform.position + Vector3.up * camH);
    
    }

    /// <summary>
    /// Runs the first stage of the capture. The scene is set up for either a corner-wardrobe view
    /// or a front view, then shot 1 is requested after a delay.
    /// </summary>
    IEnumerator TakeSnapsAfterFullScreen()
    {
        if (DimsManager.Instance.ShowingDims == true)
        {
            DimsManager.Instance.ShowDims(false);
        }


        // Polls each frame until the async load finishes; the asset is null if the path does not
        // resolve to a Texture.
        ResourceRequest request = Resources.LoadAsync(m_CubemapPath);
        while(request.isDone == false)
            yield return new WaitForEndOfFrame();

        m_ScreenGrabCubeMap = request.asset as Texture;
        yield return new WaitForEndOfFrame();

        // The first shot in each pair shows interiors; the handler hides them for the second shot.
        ProductManager.Instance.ShowAllInteriorsForScreenGrab(true);

		var cWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);
		if (cWardrobes.Length > 0) {
			// The anchor must be refreshed before walls are chosen and the camera is placed, since
			// both depend on it.
			RoomResize.Instance.UpdateFrontWallAnchor ();

			if (RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Left) {
				Debug.Log ("Updating camera to left worner");
				RoomResize.Instance.RightWall.SetActive (false);
				RoomResize.Instance.BackWall.SetActive (false);
				SetWallStatusForScreenCapture (false);
			} else if (RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Right) {
				Debug.Log ("Updating camera to right worner");
				RoomResize.Instance.LeftWall.SetActive (false);
				RoomResize.Instance.BackWall.SetActive (false);
			}

			// Must match the 30° that UpdateCornerCameraForSnaps2 assumes in its distance maths.
			GUIManager.Instance.MainCamera.fieldOfView = 30.0f;
			UpdateCornerCameraForSnaps2 (cWardrobes [0].transform);
			NorvanorUtil.Instance.WaitAndExecute (1, delegate {
				ScreenShotManager.Instance.TakeSnap (OnSnapTaken1);
			});
		} else {
			// With no front run there is nothing for shots 1 and 2. Handler 2 is called with null
			// so it skips storing and moves straight to the side views.
			if (ConfigManager.Instance.TotalWidthFront == 0f) {
				if (ConfigManager.Instance.TotalWidthLeftBottom > 0f || ConfigManager.Instance.TotalWidthLeftTop > 0f) {
					RoomResize.Instance.NewRoomRightWall.SetActive (false);
					RoomResize.Instance.NewRoomProps.SetActive (false);
				}
				OnSnapTaken2 (null);
			} else {
				// GetCameraFOVScreenShot also starts tweening the camera into place and hides the
				// back wall.
				GUIManager.Instance.MainCamera.fieldOfView = GetCameraFOVScreenShot (RoomResize.CamFacing.Front);
				RoomResize.Instance.NewRoomBackWall.SetActive (false);
				RoomResize.Instance.NewRoomProps.SetActive (false);
				NorvanorUtil.Instance.WaitAndExecute (1, delegate {
					ScreenShotManager.Instance.TakeSnap (OnSnapTaken1);
				});
			}

		}
		// Runs after the first shot is only scheduled, not taken.
		m_MainProbe.customBakedTexture = m_ScreenGrabCubeMap;
    }

    /// <summary>
    /// Stores shot 1, taken with interiors visible, then hides interiors and schedules shot 2 from
    /// the same view.
    /// </summary>
    public void OnSnapTaken1(Texture2D snapTex)
    {
        Texture2D resizedTex = SocialNetworkingScript.Instance.ResizeImage (snapTex, 0);
        // Keeps an independent copy so the resized texture can be destroyed.
        m_Image1 = UnityEngine.Object.Instantiate (resizedTex);
        UnityEngine.Object.Destroy(resizedTex);

        if (m_Image1 != snapTex && snapTex != null)
        {
            Debug.Log("Destroying original full screen image 1");
            DestroyImmediate(snapTex);
        }

        // When not an email share, only the PNG bytes are kept and the texture is freed at once.
        if (!_isEmailShare)
        {
            m_ImageData1 = m_Image1.EncodeToPNG();
            DestroyImmediate (m_Image1);

            m_Image1 = null;
            System.GC.Collect();
        }

        ProductManager.Instance.ShowAllInteriorsForScreenGrab(false);
        NorvanorUtil.Instance.WaitAndExecute(1, delegate
            {
                ScreenShotManager.Instance.TakeSnap(OnSnapTaken2);
            });
    }

    /// <summary>
    /// Stores shot 2 if one was taken. It then either sets up a side view for shots 3 and 4, or
    /// ends the chain.
    /// </summary>
    public void OnSnapTaken2(Texture2D snapTex)
    {
        if(snapTex != null)
        {
            m_Image2 = SocialNetworkingScript.Instance.ResizeImage (snapTex, 0);

            if (m_Image2 != snapTex && snapTex != null)
            {
                Debug.Log("Destroying original full screen image 2");
                DestroyImmediate(snapTex);
            }

            if (!_isEmailShare)
            {
                m_ImageData2 = m_Image2.EncodeToPNG();
                DestroyImmediate (m_Image2);

                m_Image2 = null;
                System.GC.Collect();
            }
        }
            
        Debug.Log("right width: " + ConfigManager.Instance.TotalWidthRightBottom);
        Debug.Log("left width: " + ConfigManager.Instance.TotalWidthLeftBottom);

		ProductBehaviour[] cWardrobes = ConfigManager.Instance.GetProductListOfType (ProductInfo.ProductFamily.CornerWardrobe);
        if (cWardrobes.Length == 0)
        {
            // Side shots are taken only when there is no corner wardrobe and some left or right
            // run exists.
            if (ConfigManager.Instance.TotalWidthRightBottom > 0f || ConfigManager.Instance.TotalWidthRightTop > 0f ||
                ConfigManager.Instance.TotalWidthLeftBottom > 0f || ConfigManager.Instance.TotalWidthLeftTop > 0f)
            {
                // When both sides have runs, only the right side is photographed.
                if (ConfigManager.Instance.TotalWidthRightBottom > 0f || ConfigManager.Instance.TotalWidthRightTop > 0f)
                {
                    RoomResize.Instance.RightWallParent.SetActive(true);
                    GUIManager.Instance.MainCamera.fieldOfView = GetCameraFOVScreenShot(RoomResize.CamFacing.Right);
                }
                else if (ConfigManager.Instance.TotalWidthLeftBottom > 0f || ConfigManager.Instance.TotalWidthLeftTop > 0f)
                {
                    RoomResize.Instance.LeftWallParent.SetActive(true);

                    RoomResize.Instance.NewRoomBackWall.SetActive(false);
                    RoomResize.Instance.NewRoomProps.SetActive(false);

                    GUIManager.Instance.MainCamera.fieldOfView = GetCameraFOVScreenShot(RoomResize.CamFacing.Left);
				} 

                // Interiors are shown again for shot 3; OnSnapTaken3 hides them for shot 4.
                ProductManager.Instance.ShowAllInteriorsForScreenGrab(true);

                // Front units would block the side view, so the front wall parent is hidden;
                // OnSnapTaken4 reactivates it.
                if (ConfigManager.Instance.TotalWidthFront > 0f)
                {
                    RoomResize.Instance.FrontWallParent.SetActive(false);
                    RoomResize.Instance.NewRoomBackWall.SetActive(false);
                    RoomResize.Instance.NewRoomProps.SetActive(false);
                }
                   
                NorvanorUtil.Instance.WaitAndExecute(1,delegate
                    {
                        ScreenShotManager.Instance.TakeSnap (OnSnapTaken3);
                    });
            }
            else
            {
				// No runs to shoot on either side: restore the scene and finish after two shots,
				// or after none when the front run was empty too.
				SetWallStatusForScreenCapture (true);

                m_Callback();
                RoomResize.Instance.UpdateCameraView(RoomResize.CamFacing.Front, true);
                ResetCameraSettings();
            }
        }
        else
        {
            // Corner layouts end after two shots, with every wall that the coroutine hid turned
            // back on.
            RoomResize.Instance.LeftWall.SetActive(true);
            RoomResize.Instance.RightWall.SetActive(true);
            RoomResize.Instance.BackWall.SetActive(true);
			SetWallStatusForScreenCapture (true);

            Debug.Log("Updating camera to the front wall");
            RoomResize.Instance.UpdateCameraView(RoomResize.CamFacing.Front, true);

            ResetCameraSettings();
            m_Callback();
        }
    }

	private void SetWallStatusForScreenCapture(bool show)
	{
		RoomResize.Instance.NewRoomBackWall.SetActive(show);
		RoomResize.Instance.NewRoomRightWall.SetActive(show);
		RoomResize.Instance.NewRoomProps.SetActive(show);
	}
    
    /// <summary>
    /// Stores shot 3, taken of a side view with interiors, then hides interiors and schedules shot
    /// 4.
    /// </summary>
    public void OnSnapTaken3(Texture2D snapTex)
    {
        m_Image3 = SocialNetworkingScript.Instance.ResizeImage (snapTex, 0);

        if (m_Image3 != snapTex && snapTex != null)
        {
            Debug.Log("Destroying original full screen image 3");
            DestroyImmediate(snapTex);
        }

        if (!_isEmailShare)
        {
            m_ImageData3 = m_Image3.EncodeToPNG();
            DestroyImmediate (m_Image3);

            m_Image3 = null;
            System.GC.Collect();
		}

		ProductManager.Instance.ShowAllInteriorsForScreenGrab(false);
        NorvanorUtil.Instance.WaitAndExecute(1, delegate
            {
                ScreenShotManager.Instance.TakeSnap (OnSnapTaken4);
            });
    }

    /// <summary>
    /// Stores shot 4 and ends the chain. It restores the front wall, the new-room walls, the probe
    /// and the camera before invoking the callback.
    /// </summary>
    public void OnSnapTaken4(Texture2D snapTex)
    {
        m_Image4 = SocialNetworkingScript.Instance.ResizeImage (snapTex, 0);

        if (m_Image4 != snapTex && snapTex != null)
        {
            Debug.Log("Destroying original full screen image 4");
            DestroyImmediate(snapTex);
        }

        if (!_isEmailShare)
        {
            m_ImageData4 = m_Image4.EncodeToPNG();
            DestroyImmediate (m_Image4);

            m_Image4 = null;
            System.GC.Collect();
        }

        if (RoomResize.Instance.FrontWallParent.activeSelf == false)
        {
            RoomResize.Instance.FrontWallParent.SetActive(true);

        }
        SetWallStatusForScreenCapture (true);

        ResetCameraSettings ();
        // Returns to the facing the user had before the capture, unlike the earlier exits, which
        // go to the front view.
        RoomResize.Instance.UpdateCameraView (RoomResize.Instance.CameraFacing, true);

        m_Callback();
    }

    /// <summary>
    /// Tweens the camera so the run on the given side fits the frame, hides the wall behind the
    /// camera, and returns the field of view the caller should set.
    /// </summary>
    protected float GetCameraFOVScreenShot(RoomResize.CamFacing camFacing)
    {
        float maxWidth = 0f;

        Vector3 orignalPos = Vector3.zero;
        Vector3 camNormal = Vector3.zero;

        switch (camFacing)
        {
            case RoomResize.CamFacing.Left:
                {
                    maxWidth = Mathf.Max(ConfigManager.Instance.TotalWidthLeftTop, ConfigManager.Instance.TotalWidthLeftBottom) * ConfigManager.Instance.MmToMtFactor;

                    orignalPos = RoomResize.Instance.LeftViewCamTransform.position;
                    camNormal = new Vector3(0f, -90f, 0f);

                    break;
                }
            case RoomResize.CamFacing.Right:
                {
                    maxWidth = Mathf.Max(ConfigManager.Instance.TotalWidthRightTop, ConfigManager.Instance.TotalWidthRightBottom) * ConfigManager.Instance.MmToMtFactor;

                    orignalPos = RoomResize.Instance.RightViewCamTrans.position;
                    camNormal = new Vector3(0f, 90f, 0f);
                        
                    break;
                }
            case RoomResize.CamFacing.Front:
                {
                    maxWidth = Mathf.Max(ConfigManager.Instance.TotalWidthFrontTop, ConfigManager.Instance.TotalWidthFrontBottom) * ConfigManager.Instance.MmToMtFactor;
                    orignalPos = RoomResize.Instance.FrontViewCamTrans.position;
                    camNormal = new Vector3(0f, 0f, 0f);
                    break;
                }
        }

        // An empty run leaves the camera where it is and keeps the default 60° view.
        if (maxWidth == 0f)
        {
            return 60f;
        }

		Debug.LogFormat ("total height: {0} ", ConfigManager.Instance.TotalHeight);
		float tempHeight = ConfigManager.Instance.TotalHeight;
		// Only top widths count; with none, the camera height is taken as half the configured
		// total height.
		bool anyWardrobe = (ConfigManager.Instance.TotalWidthFrontTop != 0 || ConfigManager.Instance.TotalWidthLeftTop != 0 || ConfigManager.Instance.TotalWidthRightTop != 0);

		if(!anyWardrobe)
			orignalPos.y = tempHeight * ConfigManager.Instance.MmToMtFactor * 0.5f;

		float zoomHeight = (anyWardrobe) ? RoomResize.Instance.NewHeight : tempHeight;
		zoomHeight *= ConfigManager.Instance.MmToMtFactor;

        float hFov, desiredDist;

        // Wide runs (over 3 m and wider than tall) are fitted by width. For 4 m wide, 2.5 m tall
        // and aspect 1.78: ratio 1.6 < 1.78, so scale=1.6, hFov=32°, and the distance is
        // 2/tan16°≈6.98 m.
        if (maxWidth > zoomHeight && maxWidth > 3f)
        {
			float scale = maxWidth / zoomHeight < GUIManager.Instance.MainCamera.aspect ?  maxWidth / zoomHeight : GUIManager.Instance.MainCamera.aspect;

            hFov = scale * 20f;
            desiredDist = (maxWidth * 0.5f) / Mathf.Tan((hFov * 0.5f) * Mathf.Deg2Rad);
        }
        else
        {
            // Otherwise it fits by height with a 10° half-angle, matching the 20° returned. For
            // 2.4 m: 1.2/tan10°≈6.81 m.
            hFov = 10.0f * Mathf.Deg2Rad;
            desiredDist = (zoomHeight * 0.5f) / Mathf.Tan(hFov);
        }

		// Side cameras are centred along Z on the run, which is measured back from RightCorner.
		if (camFacing == RoomResize.CamFacing.Right || camFacing == RoomResize.CamFacing.Left) 
		{
			orignalPos.z += RoomResize.Instance.RightCorner.z - maxWidth / 2;
		} 

		if (camFacing == RoomResize.CamFacing.Right) 
		{
			orignalPos.x = -desiredDist;
			RoomResize.Instance.LeftWall.SetActive (false);
		}
		else if (camFacing == RoomResize.CamFacing.Left) 
		{
			orignalPos.x = desiredDist;
            RoomResize.Instance.RightWall.SetActive(false);
		} 
		else 
		{
			orignalPos.z = -desiredDist;
			RoomResize.Instance.BackWall.SetActive (false);
		} 

		iTween.MoveTo(GUIManager.Instance.MainCamera.gameObject, iTween.Hash("position", orignalPos, "speed", 200f, "easetype", iTween.EaseType.easeOutQuad));
        iTween.RotateTo(GUIManager.Instance.MainCamera.gameObject, iTween.Hash("rotation", camNormal, "speed", 6500f, "easetype", iTween.EaseType.easeOutQuad));


        // The width branch only sets the distance; the field of view the caller applies is 20° in
        // both branches.
        return 20f;
    }

    /// <summary>
    /// Undoes the capture-only changes to the probe, FOV and walls. The loaded cubemap is released,
    /// so a later capture must load it again.
    /// </summary>
    protected void ResetCameraSettings()
    {
        m_MainProbe.customBakedTexture = _origReflectionProbeCubeMap;
        GUIManager.Instance.MainCamera.fieldOfView = 60;
        RoomResize.Instance.BackWall.SetActive(true);
        RoomResize.Instance.RightWall.SetActive(true);
        RoomResize.Instance.LeftWall.SetActive(true);

        Resources.UnloadAsset(m_ScreenGrabCubeMap);
        m_ScreenGrabCubeMap = null;
    }

    /// <summary>
    /// Resets all eight result fields so nothing from a previous capture is returned.
    /// </summary>
    public void ClearSnaps()
    {
        m_ImageData1 = null;
        m_ImageData2 = null;
        m_ImageData3 = null;
        m_ImageData4 = null;

        DestroyImmediate (m_Image1);
        DestroyImmediate (m_Image2);
        DestroyImmediate (m_Image3);
        DestroyImmediate (m_Image4);

        m_Image1 = null;
        m_Image2 = null;
        m_Image3 = null;
        m_Image4 = null;

        Debug.Log("Destroyed resized images");
        System.GC.Collect();
    }
}
