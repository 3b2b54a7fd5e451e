using System;
using UnityEngine;

/// <summary>
/// Sample Object
/// </summary>
public class SampleObject
{
	/// <summary>
	/// Gets or sets the string property.
	/// </summary>
	/// <value>The string property.</value>
	public string StringProperty
	{
		// Public setters let Json.NET restore every property when deserializing.
		get;
		set;
	}
	/// <summary>
	/// Gets or sets the float property.
	/// </summary>
	/// <value>The float property.</value>
	public float FloatProperty
	{
		get;
		set;
	}
	/// <summary>
	/// Gets or sets the unique identifier property.
	/// </summary>
	/// <value>The unique identifier property.</value>
	public Guid GuidProperty
	{
		// Json.NET writes a Guid as its string form.
		get;
		set;
	}
	/// <summary>
	/// Gets or sets the vector property.
	/// </summary>
	/// <value>The vector property.</value>
	public Vector3 VectorProperty
	{
		get;
		set;
	}
}
