using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

namespace RenleRa.Json.Examples
{
	/// <summary>
	/// This sample shows how to Serialize/Deserialize
	/// a simple object
	/// </summary>
	public class JNSimpleObjectSample
	{
		/// <summary>
		/// Round trip through a JSON string. The restored list has 4 items.
		/// </summary>
		public void Sample()
		{
			var simpleObj = new JNSimpleObjectModel()
			{
				IntValue = 5,
				FloatValue = 4.98f,
				StringValue = "Simple Object",
				IntList = new List<int>()
				          {
					4,7,25,34
				},
				ObjectType = JNObjectType.BaseClass
			};

			var jsonString = JsonConvert.SerializeObject(simpleObj);
			var back = JsonConvert.DeserializeObject<JNSimpleObjectModel>(jsonString);
			Debug.Log(back.IntList.Count);
		}
	}
	/// <summary>
	/// Sample showing the use of BSON
	/// </summary>
	public class JNBsonSample
	{
		public void Sample()
		{
			var simpleObj = new JNSimpleObjectModel()
			{
				IntValue = 5,
				FloatValue = 4.98f,
				StringValue = "Simple Object",
				IntList = new List<int>()
				          {
					4,7,25,34
				},
				ObjectType = JNObjectType.BaseClass
			};

			// Keeps its empty value if serialization throws, which leaves nothing to read back.
			byte[] data = new byte[0];
			using(var ms = new MemoryStream())
			{
				using (var writer = new BsonWriter(ms))
				{
					var ser = new JsonSerializer();
					ser.Serialize(writer, simpleObj);
				}
				// Taken after the writer is disposed, so every written byte is in the stream.
				// MemoryStream.ToArray still works on a closed stream.
				data = ms.ToArray();
				// Base64 gives the binary BSON a printable form for the log.
				var b64 = System.Convert.ToBase64String(data);
				Debug.Log(b64);
			}
		
			JNSimpleObjectModel back;
			using(var ms = new MemoryStream(data))
			{
				using (var reader = new BsonReader(ms))
				{
					var ser = new JsonSerializer();
					// Rebuilds the object from the same bytes that were written above.
					back = ser.Deserialize<JNSimpleObjectModel>(reader);
				}
			}
			
			// Guards the log in case deserialization produced no object.
			if(null != back)
			{
				Debug.Log(back.StringValue);
			}
		}
	}
	
	/// <summary>
	/// A simple class to serialize
	/// </summary>
	public class JNSimpleObjectModel
	{
		/// <summary>
		/// Gets or sets the int value.
		/// </summary>
		/// <value>The int value.</value>
		public int IntValue
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the float value.
		/// </summary>
		/// <value>The float value.</value>
		public float FloatValue
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the string value.
		/// </summary>
		/// <value>The string value.</value>
		public string StringValue
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the int list.
		/// </summary>
		/// <value>The int list.</value>
		public List<int> IntList
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the type of the object.
		/// </summary>
		/// <value>The type of the object.</value>
		public JNObjectType ObjectType
		{
			get;
			set;
		}
	}
	/// <summary>
	/// An example of a model with inherited properties
	/// </summary>
	public class JNSubClassModel : JNSimpleObjectModel
	{
		/// <summary>
		/// Gets or sets the string to test sub class values.
		/// </summary>
		/// <value>The sub class string value.</value>
		public string SubClassStringValue
		{
			get;
			set;
		}
	}
}
