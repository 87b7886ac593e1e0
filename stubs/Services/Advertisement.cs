// Stand-in for the ad plug-in's banner record: the banner image and the address its click opens.
using UnityEngine;

public class Advertisement
{
	public string Url { get; set; }
	public Texture2D Texture { get; set; }
}
