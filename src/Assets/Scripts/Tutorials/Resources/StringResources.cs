/*
 * Holds UI strings, tutorial texts, image names and the best height. XmlSerializer reads them from
 * Strings.xml in the data folder and writes them back there.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[Serializable()]
public class StringResources
{
	
	public StringResources()
	{
		this.Resources = null;
	}
	
	public string[] Resources;
	public string[] HandTutorialInstruction;
	public string[] HandTutorialImage;
	public Int32 BestHeight;
	
	/// <summary>
	/// If the file cannot be opened, this returns a fresh instance whose arrays are null.
	/// </summary>
	public static StringResources LoadResources()
	{
		bool success = true;
		
		StringResources settings = new StringResources();
		StreamReader sr = null;
		Encoding utf8 = Encoding.GetEncoding("UTF-8");
		string filePath = Application.dataPath + "/Strings.xml";
		
		XmlSerializer xmlFormat = new XmlSerializer(typeof(StringResources));
		try { sr = new StreamReader(filePath, utf8); }
		catch
		{
			success = false;
		}
		
		if (success)
		{
			settings = (StringResources)xmlFormat.Deserialize(sr);
			sr.Close();
		}
		
		return settings;
	}
	
	
	/// <summary>
	/// Overwrites Strings.xml with every field, so saving the best height also rewrites the
	/// strings. Write failures are ignored.
	/// </summary>
	public void SaveSettings()
	{
		XmlSerializer xmlFormat = new XmlSerializer(typeof(StringResources));
		StreamWriter sw = null;
		Encoding utf8 = Encoding.GetEncoding("UTF-8");
		try
		{
			sw = new StreamWriter(Application.dataPath + "/Strings.xml", false, utf8);
			xmlFormat.Serialize(sw, this);
		}
		catch
		{
			// Oops. may be the user has denied the privelegeds? what to do now ?
		}
		finally
		{
			if (sw != null)
				sw.Close();
		}
	}
}
