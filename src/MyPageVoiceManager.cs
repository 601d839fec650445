/*
 * Static holder for a shared voice play-time Hashtable and a name string.
 */
using UnityEngine;
using System.Collections;

public class MyPageVoiceManager{
	public static Hashtable voicePlayTimeHashtable = new Hashtable();
	public static string voicePlayTimeHashtablename = null;
}
