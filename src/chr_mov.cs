/*
 * A behaviour holding an array of serializable mode-and-position records.
 */
using UnityEngine;
using System;

[Serializable]
public class class_mv_dat
{
	public int mode;
	public float x;
	public float y;
	public float z;
}

public class chr_mov : MonoBehaviour
{
	public class_mv_dat[] mv_dat;
}
