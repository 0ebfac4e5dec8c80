/// <summary>
/// Height class of a module (InteriorManager): One 7 ft, Two 8 ft, Three any other.
/// </summary>
public enum ModuleHeight
{
	/// <summary>
	/// Declaration order gives the underlying values One = 0, Two = 1, Three = 2.
	/// </summary>
	One,
	Two,
	Three
}
