/*
 * Builds the room shell from requested width, height and length in millimetres, converting them to
 * metres with ConfigManager factors and scaling the floor, roof and four walls around the local
 * origin. Update polls the requested sizes and calls UpdateSize. UpdateSize rejects sizes smaller
 * than the configured product totals by pushing the last accepted metre value back to a GUIManager
 * slider in feet. After a resize it moves the wall-parent anchors, which can trigger a product
 * rearrangement, and tweens the camera again. Camera facing and front-wall anchor are shared
 * state: the view helpers read them, and the setters and UpdateFrontWallAnchor write them.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomResize : Singleton<RoomResize> {
	[SerializeField] protected Transform m_FrontWall;
	[SerializeField] protected Transform m_BackWall;
	[SerializeField] protected Transform m_LeftWall;
	[SerializeField] protected Transform m_RightWall;
	[SerializeField] protected Transform m_Roof;
	[SerializeField] protected Transform m_Floor;
	[SerializeField] protected GameObject m_DefaultCamera;
	[SerializeField] protected Text m_Length;
	[SerializeField] protected Text m_Width;
	[SerializeField] protected float m_MinSize;
	[SerializeField] protected float m_MaxSize;
	[SerializeField] protected float m_RotationMultiplier;
	[SerializeField] protected float m_NewWidth;
	[SerializeField] protected float m_NewHeight;
	[SerializeField] protected float m_NewLength;
	[SerializeField] protected Transform m_LeftViewCamTrans;
	[SerializeField] protected Transform m_FrontViewCamTrans;
	[SerializeField] protected Transform m_RightViewCamTrans;

	[SerializeField] protected Transform m_LeftWallParent;
	[SerializeField] protected Transform m_FrontWallParent;
	[SerializeField] protected Transform m_RightWallParent;
	[SerializeField] protected Transform m_NewRoomTrans;
	[SerializeField] protected float m_NewRoomDefaultHeight;
	[SerializeField] protected Transform m_NewRoomBackWall;
	[SerializeField] protected Transform m_NewRoomRightWall;
	[SerializeField] protected Transform m_NewRoomProps;

	/// <summary>
	/// Last accepted sizes in metres, written only after UpdateSize passes validation, so Update
	/// keeps comparing against the previous valid room until a new size is accepted.
	/// </summary>
	protected float _oldWidth;
	protected float _oldHeight;
	protected float _oldLength;
	protected CamFacing m_CameraFacing;
	protected WallAnchor m_FrontWallAnchor;
	protected bool m_MainCameraTweening;

	public GameObject FrontWall { get { return m_FrontWall.gameObject; } }
	public GameObject BackWall { get { return m_BackWall.gameObject; } }
	public GameObject LeftWall { get { return m_LeftWall.gameObject; } }
	public GameObject RightWall { get { return m_RightWall.gameObject; } }
	public Transform LeftViewCamTransform { get { return m_LeftViewCamTrans; } }
	public Transform FrontViewCamTrans { get { return m_FrontViewCamTrans; } }
	public Transform RightViewCamTrans { get { return m_RightViewCamTrans; } }
	public GameObject LeftWallParent { get { return m_LeftWallParent.gameObject; } }
	public GameObject FrontWallParent { get { return m_FrontWallParent.gameObject; } }
	public GameObject RightWallParent { get { return m_RightWallParent.gameObject; } }
	public GameObject NewRoomBackWall { get { return m_NewRoomBackWall.gameObject; } }
	public GameObject NewRoomRightWall { get { return m_NewRoomRightWall.gameObject; } }
	public GameObject NewRoomProps { get { return m_NewRoomProps.gameObject; } }

	/// <summary>
	/// Inset in metres used by the corner and anchor positions, keeping placements this far off the
	/// walls.
	/// </summary>
	private float skirtingOffset = 0.08f;
	public float SkirtingOffset { get { return skirtingOffset; } }
	public Transform FrontWallParentTransform { get { return m_FrontWallParent; } }

	public float NewWidth { 
		get { return m_NewWidth; } 
		set { m_NewWidth = value; } 
	}
	public float NewHeight { 
		get { return m_NewHeight; } 
		set { m_NewHeight = value; } 
	}
	public float NewLength { 
		get { return m_NewLength; } 
		set { m_NewLength = value; } 
	}
	/// <summary>
	/// Floor scale includes two wall thicknesses, so these return the outer size; a 3 m interior
	/// with 0.1 m walls gives 3.2.
	/// </summary>
	public float RoomWidth { get { return m_Floor.localScale.x; } }
	public float RoomLength { get { return m_Floor.localScale.z; } }

	public GameObject DefaultCamera { get { return m_DefaultCamera; } }
	public CamFacing CameraFacing { get { return m_CameraFacing; } set { m_CameraFacing = value; } }
	public WallAnchor FrontWallAnchor { get { return m_FrontWallAnchor; } set { m_FrontWallAnchor = value; } }
	/// <summary>
	/// Points at floor level, moved inward by skirtingOffset from the side wall centres and back
	/// from the front wall centre.
	/// </summary>
	public Vector3 LeftCorner { get { return new Vector3(m_LeftWall.position.x + skirtingOffset, 0f, m_FrontWall.position.z - skirtingOffset); } }
	public Vector3 RightCorner { get { return new Vector3(m_RightWall.position.x - skirtingOffset, 0f, m_FrontWall.position.z - skirtingOffset); } }
	public bool MainCameraTweening { get { return m_MainCameraTweening; } }

	private void Awake() {
		m_CameraFacing = CamFacing.Front;
		m_FrontWallAnchor = WallAnchor.Center;
	}

	private void Start() {
		UpdateCameraView(false);
		m_Length.text = string.Format ("{0:0.00} ft", (m_Floor.localScale.z / Singleton<ConfigManager>.Instance.FtToMtFactor));
		m_Width.text = string.Format ("{0:0.00} ft", (m_Floor.localScale.x / Singleton<ConfigManager>.Instance.FtToMtFactor));
		UpdateSize();
	}

	private void Update() {
		// Converts millimetres to metres and rebuilds only when a dimension differs from the last
		// accepted size by more than 0.1 m; smaller changes leave the room as it is.
		if(Mathf.Abs(m_NewWidth * Singleton<ConfigManager>.Instance.MmToMtFactor - _oldWidth) > 0.1f ||
			Mathf.Abs(m_NewLength * Singleton<ConfigManager>.Instance.MmToMtFactor - _oldLength) > 0.1f ||
			Mathf.Abs(m_NewHeight * Singleton<ConfigManager>.Instance.MmToMtFactor - _oldHeight) > 0.1f)
			UpdateSize();
	}

	public void SaveCurrentDimensions() {

	}

	private void UpdateSize() {
		float wallThickness;
		// Checks run in order width, then length, then height. The first failure resets only that
		// slider and leaves both the room and the _old values unchanged.
		float newWidth = m_NewWidth * Singleton<ConfigManager>.Instance.MmToMtFactor;
		float newHeight = m_NewHeight * Singleton<ConfigManager>.Instance.MmToMtFactor;
		float newLength = m_NewLength * Singleton<ConfigManager>.Instance.MmToMtFactor;
		Debug.Log("New width : " + newWidth + "and New height : " + newHeight);
		// Validate sizes : If invalid, set sliders to previous values and return.
		if(Mathf.Max(Singleton<ConfigManager>.Instance.TotalWidthFrontBottom * Singleton<ConfigManager>.Instance.MmToMtFactor, Singleton<ConfigManager>.Instance.TotalWidthFrontTop * Singleton<ConfigManager>.Instance.MmToMtFactor) > newWidth) {
			Debug.Log ("Invalid Size");
			Singleton<GUIManager>.Instance.SetWidthValueToSlider(_oldWidth / Singleton<ConfigManager>.Instance.FtToMtFactor);
			return;
		}
		// Length must hold both the left and the right runs, each taken as the larger of its top
		// and bottom totals.
		if(Mathf.Max(Singleton<ConfigManager>.Instance.TotalWidthLeftTop * Singleton<ConfigManager>.Instance.MmToMtFactor, Singleton<ConfigManager>.Instance.TotalWidthLeftBottom * Singleton<ConfigManager>.Instance.MmToMtFactor) > newLength ||
			Mathf.Max(Singleton<ConfigManager>.Instance.TotalWidthRightTop * Singleton<ConfigManager>.Instance.MmToMtFactor, Singleton<ConfigManager>.Instance.TotalWidthRightBottom * Singleton<ConfigManager>.Instance.MmToMtFactor) > newLength) {
			Debug.Log ("Invalid Size");
			Singleton<GUIManager>.Instance.SetDepthValueToSlider(_oldLength / Singleton<ConfigManager>.Instance.FtToMtFactor);
			return;
		}
		if(Singleton<ConfigManager>.Instance.TotalHeight * Singleton<ConfigManager>.Instance.MmToMtFactor > newHeight) {
			Debug.Log ("Invalid Size");
			Singleton<GUIManager>.Instance.SetHeightValueToSlider (_oldHeight / Singleton<ConfigManager>.Instance.FtToMtFactor);
			return;
		}
		// Thickness comes from the front wall's z scale, which is set back to this same value
		// below, so it stays constant across resizes.
		wallThickness = m_FrontWall.transform.localScale.z;

		// Update room walls
		m_Floor.localScale = new Vector3(newWidth + wallThickness * 2f, wallThickness, newLength + wallThickness * 2f);
		m_Roof.localScale = new Vector3(newWidth + wallThickness * 2f, wallThickness, newLength + wallThickness * 2f);
		// Each slab is centred half a thickness beyond the interior, so the floor's top face sits
		// at y = 0 and the roof's underside at newHeight.
		m_Floor.localPosition = new Vector3(0f, -wallThickness * 0.5f, 0f);
		m_Roof.localPosition = new Vector3(0f, newHeight + wallThickness * 0.5f, 0f);

		m_FrontWall.localScale = new Vector3(newWidth + wallThickness * 2f, newHeight + wallThickness * 2f, wallThickness);
		m_BackWall.localScale = new Vector3(newWidth + wallThickness * 2f, newHeight + wallThickness * 2f, wallThickness);
		m_RightWall.localScale = new Vector3(wallThickness, newHeight + wallThickness * 2f, newLength + wallThickness * 2f);
		m_LeftWall.localScale = new Vector3(wallThickness, newHeight + wallThickness * 2f, newLength + wallThickness * 2f);
		// Walls are centred half a thickness outside the interior. With newWidth 3 m and thickness
		// 0.1 m the right wall sits at x = 1.55, so its inner face is at 1.5.
		m_FrontWall.localPosition = new Vector3(0f, newHeight / 2f, (newLength + wallThickness) / 2f);
		m_BackWall.localPosition = new Vector3(0f, newHeight / 2f, -(newLength + wallThickness) / 2f);
		m_RightWall.localPosition = new Vector3((newWidth + wallThickness) / 2f, newHeight / 2f, 0f);
		m_LeftWall.localPosition = new Vector3(-(newWidth + wallThickness) / 2f, newHeight / 2f, 0f);

		// These read the new floor scale, so they must run after the scaling above.
		UpdateWallParents();
		UpdateCameraView();
		UpdateNewRoomHeight(newHeight);

		// Stored last so that a rejected size never becomes the comparison base in Update.
		_oldWidth = newWidth;
		_oldHeight = newHeight;
		_oldLength = newLength;
	}

	private void UpdateNewRoomHeight(float curHeight) {
		// Height scale is the ratio to the default height, so m_NewRoomDefaultHeight must be
		// non-zero; a current height of 2.4 over a default of 2.4 gives 1.
		float newScaleY = curHeight / m_NewRoomDefaultHeight;
		Vector3 newScale = m_NewRoomTrans.localScale;
		newScale.y = newScaleY;
		m_NewRoomTrans.localScale = newScale;
	}

	public void UpdateWallParents() {
		// Side parents sit 0.05 m inside the floor's outer edge in x. In z they sit back from the
		// front edge by 0.05 m, the skirting offset and the corner wardrobe width in metres.
		m_LeftWallParent.localPosition = new Vector3(-m_Floor.transform.localScale.x * 0.5f + 0.05f, 0f, m_Floor.transform.localScale.z * 0.5f - 0.05f - skirtingOffset - Singleton<ConfigManager>.Instance.CornerWardrobeWidth * Singleton<ConfigManager>.Instance.MmToMtFactor);
		m_RightWallParent.localPosition = new Vector3(m_Floor.transform.localScale.x * 0.5f - 0.05f, 0f, m_Floor.transform.localScale.z * 0.5f - 0.05f - skirtingOffset - Singleton<ConfigManager>.Instance.CornerWardrobeWidth * Singleton<ConfigManager>.Instance.MmToMtFactor);

		UpdateFrontWallAnchor();
	}

	/// <summary>
	/// Picks Left if any left-placed top or bottom products exist or the first corner wardrobe is
	/// in the left corner, otherwise Right under the same tests, otherwise Center at x = 0. Left
	/// wins when both sides qualify.
	/// </summary>
	public void UpdateFrontWallAnchor() {
		Vector3 newPos = m_FrontWallParent.localPosition;
		newPos.y = 0f;
		newPos.z = m_Floor.transform.localScale.z * 0.5f - 0.05f;
		WallAnchor prevAnchor = m_FrontWallAnchor;
		// Copied after y and z are overwritten, so the comparison below notices only a change of
		// anchor or of x.
		Vector3 prevPos = newPos;

		if(Singleton<ConfigManager>.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Left).Length > 0 ||
			Singleton<ConfigManager>.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Left).Length > 0 ||
			(Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe).Length > 0 && Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe)[0].CWPosition == ProductBehaviour.CornerWardrobePosition.LeftCorner)) {
			// Starts inside the left edge, past the skirting offset and the corner wardrobe width.
			newPos.x = -m_Floor.transform.localScale.x * 0.5f + 0.05f + skirtingOffset + Singleton<ConfigManager>.Instance.CornerWardrobeWidth * Singleton<ConfigManager>.Instance.MmToMtFactor;
			m_FrontWallAnchor = WallAnchor.Left;
		}
		else if(Singleton<ConfigManager>.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Right).Length > 0 ||
			Singleton<ConfigManager>.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Right).Length > 0 ||
			(Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe).Length > 0 && Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe)[0].CWPosition == ProductBehaviour.CornerWardrobePosition.RightCorner)) {
			newPos.x = m_Floor.transform.localScale.x * 0.5f - 0.05f - skirtingOffset - Singleton<ConfigManager>.Instance.CornerWardrobeWidth * Singleton<ConfigManager>.Instance.MmToMtFactor;
			m_FrontWallAnchor = WallAnchor.Right;
		}
		else {
			newPos.x = 0;
			m_FrontWallAnchor = WallAnchor.Center;
		}

		m_FrontWallParent.localPosition = newPos;

		// Arrange products
		if(prevAnchor != m_FrontWallAnchor || prevPos != newPos) Singleton<ProductArranger>.Instance.Arrange(null);
	}

	/// <summary>
	/// Uses the outer width when facing front and the depth otherwise, so Back and the corner
	/// facings take the depth branch.
	/// </summary>
	public float GetRotationAngle() {
		if(m_CameraFacing == CamFacing.Front) {
			return m_Floor.localScale.x * m_RotationMultiplier;
		}
		else {
			return m_Floor.localScale.z * m_RotationMultiplier;
		}
	}

	/// <summary>
	/// Returns 90% of the outer extent along the view: depth for front, width otherwise.
	/// </summary>
	public float GetViewMaxDistance() {
		if(m_CameraFacing == CamFacing.Front) {
			return m_Floor.localScale.z * 0.9f;
		}
		else {
			return m_Floor.localScale.x * 0.9f;
		}
	}

	public float GetTiltAngle() {
		// Front wall y scale is the interior height plus two thicknesses.
		return m_FrontWall.localScale.y * m_RotationMultiplier;
	}

	/// <summary>
	/// Corner views return to the front view with a normal, non-immediate tween.
	/// </summary>
	public void CheckAndResetCameraView() {
		if(m_CameraFacing == CamFacing.LeftCorner || m_CameraFacing == CamFacing.RightCorner) {
			UpdateCameraView(CamFacing.Front, false);
		}
	}

	public void UpdateCameraView(CamFacing camFacing, bool immediate = false) {
		m_CameraFacing = camFacing;
		UpdateCameraView(immediate);
	}

	public void UpdateCameraView(bool immediate = false) {
		Vector3 newCamPos = Vector3.zero;
		Vector3 newCamRot = Vector3.zero;

		// Back has no case, so it tweens the camera to the origin with zero rotation.
		switch(m_CameraFacing) {
		case CamFacing.Left:
			newCamPos = m_LeftViewCamTrans.position;
			newCamRot = new Vector3(5f, -90f, 0f);
			break;
		case CamFacing.Right:
			newCamPos = m_RightViewCamTrans.position;
			newCamRot = new Vector3(5f, 90f, 0f);
			break;
		case CamFacing.Front:
			newCamPos = m_FrontViewCamTrans.position;
			newCamRot = new Vector3(5f, 0f, 0f);
			break;
		case CamFacing.LeftCorner:
			// Corner positions come from the requested millimetre sizes. With width 4000 mm and a
			// factor of 0.001, x = 4000 × 0.5 × 0.001 × 0.5 = 1 m, a quarter of the width.
			// RightCorner mirrors x and the yaw.
			newCamPos = new Vector3(NewWidth * 0.5f, NewHeight, -NewLength * 0.5f) * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.5f;
			newCamRot = new Vector3(5f, -45f, 0f);
			break;
		case CamFacing.RightCorner:
			newCamPos = new Vector3(-NewWidth * 0.5f, NewHeight, -NewLength * 0.5f) * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.5f;
			newCamRot = new Vector3(5f, 45f, 0f);
			break;
		}

		// The flag stays true until the delayed callback clears it, 0.1 after an immediate move
		// and 1.2 otherwise, so callers can tell a tween is running.
		m_MainCameraTweening = true;
		// Immediate moves use 100 times the normal move and rotate speeds, so they finish almost
		// at once.
		iTween.MoveTo(m_DefaultCamera, iTween.Hash("position", newCamPos, "speed", (immediate) ? 200f : 2f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.RotateTo(m_DefaultCamera, iTween.Hash("rotation", newCamRot, "speed", (immediate) ? 6500f : 65f, "easetype", iTween.EaseType.easeOutQuad));
		Singleton<NorvanorUtil>.Instance.WaitAndExecute((immediate) ? 0.1f : 1.2f, () => { m_MainCameraTweening = false; });
		// The dimension display is refreshed with its current visibility after the camera target
		// changes.
		Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
		Singleton<GUIManager>.Instance.UpdateCamViewUI();
	}

	public enum CamFacing {
		Left = 0,
		Front = 1,
		Right = 2,
		LeftCorner = 3,
		RightCorner = 4,
		Back = 5
	}

	public enum WallAnchor {
		Left = 0,
		Center = 1,
		Right = 2
	}
}
