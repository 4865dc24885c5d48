/*
 * Builds a CollisionMatrix from the first CSV entry: each "x:N y:M" pair, negatives allowed,
 * becomes a point in order, and the matrix is active when the text contains ":C" anywhere.
 */
using System;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class CollisionMatrixImporter : ICSVImporter
{
    private readonly Regex _regex = new Regex(@"x:(?<x>-?\d+) y:(?<y>-?\d+)");

    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        // Returns without a warning and leaves the field unchanged, unlike the other importers.
        if ( data.Count() == 0 )
        {
            return;
        }
        
        var value = data.First().Data;

        //test against regex
        var matches = _regex.Matches(value);
        var points = new Vector2Int[matches.Count];
        for ( int i = 0; i < matches.Count; ++i )
        {
            var g = matches[i].Groups;
            var x = int.Parse(g["x"].Value);
            var y = int.Parse(g["y"].Value);
            points[i] = new Vector2Int(x, y);
        }

        var bActive = value.Contains(":C");
        field.SetValue(instance, new CollisionMatrix(points, bActive));
    }
}
