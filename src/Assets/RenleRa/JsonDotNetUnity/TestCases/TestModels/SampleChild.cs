using System;
using System.Collections.Generic;

namespace Assets.RenleRa.JsonDotNetUnity.TestCases.TestModels
{
	/// <summary>
	/// Child Object.
	/// </summary>
	public class SampleChild : SampleBase
	{
		/// <summary>
		/// Gets or sets the object list.
		/// </summary>
		/// <value>The object list.</value>
		public List<SimpleClassObject> ObjectList
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the object dictionary.
		/// </summary>
		/// <value>The object dictionary.</value>
		public Dictionary<int, SimpleClassObject> ObjectDictionary
		{
			// JSON object keys are strings, so the int keys are written as text and parsed back.
			get;
			set;
		}
	}
}
