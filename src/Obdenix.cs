/// <summary>
/// Simple Class for testigh dll reference
/// </summary>
public class Obdenix
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Obdenix"/> class.
	/// </summary>
	public Obdenix()
	{
		// Values are fixed in the constructor. Private setters stop outside code from changing
		// them.
		Name = "Sample Author";
		Age = 34;
		Url = "http://www.author.example";
	}
	/// <summary>
	/// Gets the name.
	/// </summary>
	/// <value>The name.</value>
	public string Name
	{
		get;
		private set;
	}
	/// <summary>
	/// Gets the age.
	/// </summary>
	/// <value>The age.</value>
	public int Age
	{
		get;
		private set;
	}
	/// <summary>
	/// Gets the URL.
	/// </summary>
	/// <value>The URL.</value>
	public string Url
	{
		get;
		private set;
	}
}
