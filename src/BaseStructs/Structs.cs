/*
 * Declares an empty class in the BaseStructs namespace.
 */
namespace BaseStructs
{
	public class Structs
	{
	}
}
