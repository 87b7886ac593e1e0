/*
 * Serializable per-store and per-platform ad ids; AdsManager.BriritecId picks one, using Default
 * when empty.
 */
using System;
using UnityEngine;

[Serializable]
public class BriritecAdsId
{
    public String Play;
    public String PlayGF;
    public String Amazon;
    public String AmazonLite;
    public String IOS;
    public String IOSLite;
    public String MacOS;
    public String Windows;
    public String Default;
}
