using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class GymWorldTests : GameTest
{
    private readonly ITestOutputHelper _out;
    public GymWorldTests(ITestOutputHelper o) { _out = o; }

    [Fact]
    public void Explore()
    {
        StartGame();
        var gym = Service<IGymService>();
        _out.WriteLine("entities " + gym.AllEntities.Count + " floors " + gym.AllFloors.Count());
        foreach (var e in gym.AllEntities) _out.WriteLine(e.name + " " + e.transform.position);
        foreach (var e in Engine.Exceptions) _out.WriteLine(e.ToString());
        _out.WriteLine(Host.Show());
    }
}
