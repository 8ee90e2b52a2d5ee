/// <summary>
/// Marks an enum field whose value is a set of flags (e.g. Character's CharacType), so the
/// inspector shows it as a multiple choice. It changes nothing at run time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class EnumFlagsAttribute : System.Attribute
{
	public EnumFlagsAttribute() { }
}
