/*
 * Converts each line of a comma-separated text file into a quoted string-literal fragment of 0 and
 * 1 characters and writes them all to the input name with " maskdata.txt" appended.
 */
using UnityEngine;
using System.IO;

public class MapDataMaker : MonoBehaviour {
	public string filename = string.Empty;
	void OnGUI()
	{
		if (GUI.Button(new Rect(0, 0, 120, 20), "OutputTextData")) {
			OutputTextData();
		}
	}
	void OutputTextData()
	{
		StreamReader stream = new StreamReader(filename);
	    string inReadLine = string.Empty;
		string strTotal = string.Empty;
	    while ((inReadLine = stream.ReadLine()) != null)
		{
			inReadLine += ",";
			strTotal += "\"";
			int i = -1;
			// Each comma emits 1, and each '1' emits 0 and skips the character after it. For
			// example, 1,,1 becomes 1,,1, with the added comma and yields 010, so a cell holding 1
			// gives 0 and an empty cell gives 1.
			while(i < inReadLine.Length -1)
			{
				if(inReadLine[i+1] == ',')
				{
					strTotal += '1';
					++i;
				}
				else if(inReadLine[i+1] == '1')
				{
					strTotal += '0';
					i += 2;
				}
				else ++i;
			}
			strTotal += "\\n\" + \n";
		}
		File.WriteAllText(filename + " maskdata.txt", strTotal);
	}
}
