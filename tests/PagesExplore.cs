using System;
using SonicDash.UI;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PagesExplore
{
    private readonly ITestOutputHelper m_out;
    public PagesExplore(ITestOutputHelper output) { m_out = output; }

    [Fact]
    public void Explore()
    {
        Game.Boot();
        m_out.WriteLine("page " + MenuSystem.Instance.CurrentPage.Identifier + " " + MenuSystem.Instance.CurrentState + " frame " + Time.frameCount);
        Game.Tap<OpenMenuPage>(p => p.OpenPage());
        m_out.WriteLine("state " + MenuSystem.Instance.CurrentState);
        Game.Boot();
        m_out.WriteLine("page " + MenuSystem.Instance.CurrentPage.Identifier + " " + MenuSystem.Instance.CurrentState + " back " + MenuSystem.Instance.CanMoveBack);
        foreach (string line in Scene.Log) if (!line.Contains("CTNet")) m_out.WriteLine(line);
    }
}
