/*
 * An empty class with no members, inside a test-model namespace.
 */
namespace Assets.RenleRa.JsonDotNetUnity.TestCases.TestModels
{
	public class SimpleClassObject
	{
	}
}
