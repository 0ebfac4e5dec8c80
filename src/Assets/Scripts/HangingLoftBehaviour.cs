using UnityEngine;

public class HangingLoftBehaviour : ProductBehaviour {

	#region Public methods

	public HangingLoftBehaviour()
    {
    }

	public override void Start ()
	{
		base.Start ();
	}

	public override void OnDrag ()
	{
		base.OnDrag ();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	/// <summary>
	/// Gets the name of the resource.
	/// Loft product name doesnt include its placement as in all other products
	/// </summary>
	/// <returns>The resource name.</returns>
	/// <param name="isExternal">If set to <c>true</c> is external.</param>
	public override string GetResourceName (bool isExternal = false)
	{
		// Only width and depth are used, with no placement part. For example, Width 900 and Depth
		// 600 give "900W-600D".
		string resName = string.Empty;
		resName += Info.Width.ToString() + "W";
		resName += "-";
		resName += Info.Depth.ToString() + "D";
		Debug.Log (resName);

		return resName;
	}

	#endregion
}
