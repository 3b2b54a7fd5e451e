/*
 * Runs in-process unit checks for engine helpers: secured preferences storage, packet JSON, a
 * non-repeating random source, spline movement and the JSON library samples. Logged captures
 * console output by swapping Console.Out during the action and restoring it even if the action
 * throws. The assembly attribute turns off parallel test runs; tests here and in other files share
 * the PLAYERPREFS environment variable, static engine state and Console.Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenleRa.Json.Examples;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Jobs
{
	static string Logged(Action run)
	{
		TextWriter old = Console.Out;
		var sw = new StringWriter();
		Console.SetOut(sw);
		try { run(); } finally { Console.SetOut(old); }
		// Carriage returns are stripped so expected strings can use \n alone.
		return sw.ToString().Replace("\r", "");
	}

	[Fact]
	public void UserPrefsKeepEachTypeAcrossReloads()
	{
		// A temp file name is reserved and then deleted so preferences start empty; Engine.Reset
		// makes the engine take up the new path.
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
		File.Delete(Environment.GetEnvironmentVariable("PLAYERPREFS"));
		Engine.Reset();
		UserPrefs.SetInt("coins", 42);
		UserPrefs.SetLong("big", 1L << 40);
		UserPrefs.SetFloat("speed", 4.5f);
		UserPrefs.SetString("name", "Ayşe");
		UserPrefs.SetBool("music", true);
		// Resetting again makes every value come back from the file written above.
		Engine.Reset();
		// Keys and values are stored in secured form, and unsecKey must undo secKey.
		Assert.Equal("NDI=", PlayerPrefs.GetString(UserPrefs.secKey("coins")));
		Assert.Equal("coins", UserPrefs.unsecKey(UserPrefs.secKey("coins")));
		Assert.Equal(42, UserPrefs.GetInt("coins", 1));
		Assert.Equal(1L << 40, UserPrefs.GetLong("big"));
		Assert.Equal(4.5f, UserPrefs.GetFloat("speed"));
		Assert.Equal("Ayşe", UserPrefs.GetString("name", "x"));
		Assert.True(UserPrefs.GetBool("music"));
		// Missing keys return the given default, or an empty string when none is given.
		Assert.Equal(7, UserPrefs.GetInt("missing", 7));
		Assert.Equal(7L, UserPrefs.GetLong("missing", 7));
		Assert.Equal(0.5f, UserPrefs.GetFloat("missing", 0.5f));
		Assert.Equal("", UserPrefs.GetString("missing"));
		Assert.True(UserPrefs.GetBool("missing", true));
		UserPrefs.DeleteKey("coins");
		Assert.False(UserPrefs.HasKey("coins"));
		Security.score = 12;
		Security.timer = 1.25f;
		Assert.Equal(12, Security.score);
		Assert.Equal(1.25f, Security.timer);
		// An empty secured string reads back as zero.
		Assert.Equal(0, Security.unSecInt(""));
	}

	[Fact]
	public void PacketToJsonAndRepeatedKey()
	{
		var p = new Packet("ping");
		p.Set("user", "3");
		Assert.Equal("{\"t\":\"ping\",\"user\":\"3\"}\n", p.ToJson());
		// A key can be set only once, and t is taken by the packet type given to the constructor.
		Assert.Throws<ArgumentException>(() => p.Set("user", "4"));
		Assert.Throws<ArgumentException>(() => p.Set("t", "x"));
	}

	[Fact]
	public void UniqueRandomGivesEachNumberOnceThenMinusOne()
	{
		// Range 3 to 8 yields the five numbers 3 to 7 once each in some order; the sixth call logs
		// and returns -1.
		var r = new UniqueRandom(3, 8);
		List<int> got = Enumerable.Range(0, 5).Select(i => r.GetNext()).ToList();
		Assert.Equal(new[] { 3, 4, 5, 6, 7 }, got.OrderBy(n => n));
		Assert.Equal("[log] UniqueRandom - liste boyutu aşıldı\n", Logged(() => Assert.Equal(-1, r.GetNext())));
		// With the bounds reversed, as in (5, 2), a single 1 comes back and then -1.
		var one = new UniqueRandom(5, 2);
		Assert.Equal(1, one.GetNext());
		Assert.Equal(-1, one.GetNext());
	}

	[Fact]
	public void PathSplinePlacesTransformAlongPath()
	{
		Engine.Reset();
		Transform t = new GameObject("ball").transform;
		var path = new PathSpline(new Vector3(-10, 0, 0), Vector3.zero, new Vector3(10, 0, 0), new Vector3(20, 0, 0));
		float last = -1;
		Vector3 heading = Vector3.zero;
		int frames = 0;
		bool moving = true;
		while (moving && frames < 100)
		{
			Engine.Frame();
			frames++;
			// The loop stops on the first frame Place returns false; that is frame 49, with the
			// transform left at x 10 facing along +x.
			moving = path.Place(t, 10f);
			if (moving)
			{
				Assert.True(t.position.x > last && t.position.x <= 10f);
				Assert.Equal(0f, t.position.y + t.position.z);
				last = t.position.x;
				heading = t.forward;
			}
		}
		Assert.Equal(49, frames);
		Assert.True(heading.x > 0.99f);
		Assert.Equal(10f, t.position.x, 3);
	}

	[Fact]
	public void JsonSamplesRoundTrip()
	{
		Assert.Equal("[log] 4\n", Logged(() => new JNSimpleObjectSample().Sample()));
		string[] lines = Logged(() => new JNBsonSample().Sample()).TrimEnd().Split('\n');
		Assert.Equal("[log] Simple Object", lines[1]);
		// The first logged line is a base64 BSON document after the six-character "[log] " prefix;
		// a BSON document starts with its total length as a little-endian int32, so that must
		// equal the byte count.
		byte[] bson = Convert.FromBase64String(lines[0].Substring(6));
		Assert.Equal(bson.Length, BitConverter.ToInt32(bson, 0));
	}
}
