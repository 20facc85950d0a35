/*
 * Holds an optional value and an optional colour; either stays null until set.
 */
using System;
using UnityEngine;

public class DataPoint
{
	public Nullable<float> value = null;
	public Nullable<Color> color = null;
}
