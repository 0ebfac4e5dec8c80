/*
 * Serializable record of one wardrobe choice: model, width, door count, handle side, finish and
 * interior index, with a short text form for display or logging.
 */
using UnityEngine;

[System.Serializable]
public class WardrobeInfo 
{
	public enum WardrobeModel
	{
		Ross,
		Daintree,
		Bonneville,
		Tenerey,
		Warren,
		MacKenzie,
		Dummy
	}

    public WardrobeModel Model;
	public float Width;
    public bool HandleOnLeft { get; set; }
    public bool TwoDoor { get; set; }
	public string Finish;
    public int InteriorIndex;

    /// <summary>
    /// HandleOnLeft is not set here, so it stays false unless assigned afterwards. InteriorIndex
    /// defaults to 0 when omitted.
    /// </summary>
    public WardrobeInfo(WardrobeModel model,
                        float width,
                        bool twoDoor,
                        string finish,
                        int interiorIndex = 0)
    {
        Model = model;
        Width = width;
        TwoDoor = twoDoor;
        Finish = finish;
        InteriorIndex = interiorIndex;
    }

    public WardrobeInfo() { }

    public override string ToString()
    {
        // Produces model, finish, then width with an inch mark. For example, Ross, "Walnut" and 24
        // give Ross Walnut 24".
        return string.Format("{0} {1} {2}\"", Model, Finish, Width);
    }
}
