/// <summary>
/// The interiors of InteriorManager's list for one height class and door count.
/// </summary>
[System.Serializable]
public class InteriorTypeInfo
{
	/// <summary>
	/// height and doubleDoor together pick this entry; interiorMeshData is passed on as is.
	/// </summary>
	public ModuleHeight height;
	public bool doubleDoor;
	public InteriorMeshData[] interiorMeshData;
}
