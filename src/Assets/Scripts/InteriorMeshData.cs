/// <summary>
/// One interior of an InteriorTypeInfo; InteriorManager only hands the list on (no caller reads into it).
/// </summary>
[System.Serializable]
public class InteriorMeshData
{
}
