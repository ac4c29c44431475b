/*
 * Static helpers for looking up weapon stats by SKU in a bundled CSV, getting inclusive random
 * integers, removing duplicates, drawing a gizmo circle and shuffling a list in place.
 */
using UnityEngine;
using System;
using FileHelpers;
using System.Collections.Generic;

public class Utils : MonoBehaviour {
	/// <summary>
	/// Comma-delimited FileHelpers record whose fields map to CSV columns in declaration order; the
	/// header line and blank lines are skipped.
	/// </summary>
	[DelimitedRecord(",")]	[IgnoreFirst]	[IgnoreEmptyLines]
	public class CSVEntry {
		public string Name;
		public string Country;
		[FieldQuoted]		public string Caliber;
		[FieldQuoted]		public string Projectile;
		[FieldQuoted]		public string Range;
		[FieldQuoted]		public string BaseDamage;

		public string Type;
		public string RPM;
		public string ClipSize;
		public string ClipCount;
		public string MaxAmmo;
		public string Magazine;
		[FieldQuoted]		public string Acuuracy;
		[FieldQuoted]		public string ReloadTime;
		[FieldQuoted]		public string Weight;
		[FieldQuoted]		public string DPC;
		[FieldQuoted]		public string DPM;
		[FieldQuoted]		public string DPA;
		[FieldQuoted]		public string LRAwesomeness;
		[FieldQuoted]		public string CRAwesomeness;
		[FieldQuoted]		public string DieChanse;

		public string SKU;
		public string Description;
	}

    private const float AngleDelta = 10;
	private const float rad = 0.01745f;

    public Utils()
    {
       
    }
    private static List<Vector3> Points = new List<Vector3>();

    private static Vector3 delta = Vector3.up;

    public static CSVEntry ParseCSV (string SKU) {
		if (SKU == ShopManager.IAPid.defaultGrenade.ToString () || SKU == ShopManager.IAPid.defaultMedkit.ToString ())
			return null;

		TextAsset TxtAsset = Resources.Load ("WeaponsData") as TextAsset;
		var Engine = new FileHelperEngine (typeof (CSVEntry));

		// The whole asset is reparsed on every call. The first row whose SKU matches is returned,
		// or null if none does.
		var records = Engine.ReadStringAsList (TxtAsset.text);
		List<CSVEntry> entries = new List<CSVEntry>();
		foreach (var o in records) {
			entries.Add (o as CSVEntry);
		}
		return entries.Find (query => query.SKU == SKU);
	}	
	
	public static int RandomRange(int min,int max){
		// Max is included: for 1 and 3 the float lies in 100 to 399, dividing by 100 gives 1.0 to
		// 3.99, and truncation yields 1, 2 or 3.
		return (int)(UnityEngine.Random.Range(0f+min*100f,(max+1)*100f-1f)/100f);
	}

    public static void RemoveDuplicates<T>(ref List<T> source)
    {
        // Passing the list through a HashSet drops duplicates but does not promise to keep the
        // original order.
        source = new List<T>(new HashSet<T>(source));
    }

    public static void DrawCircle(Vector3 position, float radius)
    {
        Points.Clear();
        // Uses 72 segments per unit of radius, drawn through segments+1 points so the last point
        // closes the loop. The points sit one unit above position.
        var segments = (int)(36 * radius * 2);
        for (var i = 0; i <= segments; i++)
        {
            Vector3 current = new Vector3(Mathf.Sin(360f / segments * i * rad) * radius, 0, Mathf.Cos(360f / segments * i * rad) * radius);
            Points.Add(current + position + delta);
        }
        for (var i = 1; i < Points.Count; i++)
        {
            Gizmos.DrawLine(Points[i - 1], Points[i]);
        }
    }
    public static void Shuffle<T>(ref List<T> list)
    {
        System.Random random = new System.Random();
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = random.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
