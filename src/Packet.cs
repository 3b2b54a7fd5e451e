/*
 * Collects string pairs under a type tag stored as "t" and serializes them as one
 * newline-terminated JSON object.
 */
using System.Collections.Generic;

public class Packet {
    private Dictionary<string, string> dict;
	
	public Packet(string tip){

		dict = new Dictionary<string, string> ();
		dict.Add ("t", tip);
	}

	public void Set(string key,  string value){
		// Dictionary.Add throws on a repeated key, so setting "t" or any key twice fails.
		dict.Add (key, value);
	}

	public string ToJson(){
		return Newtonsoft.Json.JsonConvert.SerializeObject(dict) + "\n";
	}
	
}
