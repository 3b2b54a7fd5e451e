using System;
using UnityEngine;

namespace Assets.RenleRa.JsonDotNetUnity.TestCases.TestModels
{
	/// <summary>
	/// Sample Object
	/// </summary>
	public class SampleBase
	{
		/// <summary>
		/// Gets or sets the text value.
		/// </summary>
		/// <value>The text value.</value>
		public string TextValue
		{
			// Public getters and setters let Json.NET both write and restore each property by
			// name.
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the number value.
		/// </summary>
		/// <value>The number value.</value>
		public int NumberValue
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the vector value.
		/// </summary>
		/// <value>The vector value.</value>
		public Vector3 VectorValue
		{
			get;
			set;
		}
	}
}
