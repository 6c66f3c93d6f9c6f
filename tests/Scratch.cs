using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static Game;
public class Scratch
{
	readonly ITestOutputHelper o; public Scratch(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void S()
	{
		using Game g = new Game(frameStep: 0.1f);
		g.Click("Play (Button)"); g.Run(0.5f); g.Click("Story (Button)"); g.Run(0.5f); g.Click("TutorialBack (Button)"); g.Run(6);
		var sw = System.Diagnostics.Stopwatch.StartNew();
		g.Host.TouchDown(new Vector2(500,300));
		CharacterController c = Get<CharacterController>();
		TerrainHandler t = Get<TerrainHandler>();
		int mark = 0;
		for (int i = 0; i < 150; i++) {
			g.Run(1f);
			if (c == null) { c = Get<CharacterController>(); t = Get<TerrainHandler>(); }
			var p = c != null ? c.transform.position : Vector3.zero;
			o.WriteLine($"{Time.time:0.00} pos {p} part {(t!=null?t.GetCurrentGroundedTerrainPartIndex():-1)} lifes {(c!=null?c.CurrentLifeCount:-1)} fuel {(Get<FuelIndicator>()!=null?Get<FuelIndicator>().GetCurrentPercent():-1):0.00} ts {Time.timeScale}");
			foreach (var l in g.Since(mark)) if (!l.Contains("Placing") && !l.Contains("Conflict")&& !l.Contains("sfx_Coin")&& !l.Contains("Honk")) o.WriteLine("   " + l);
			mark = g.Log.Count;
			if (HostCommands.Find("Continue (Button)") != null && Active("Continue (Button)")) { o.WriteLine("CONTINUE"); o.WriteLine(HostCommands.Show(Find("Scenarioscore"))); break; }
		}
		o.WriteLine("elapsed " + sw.ElapsedMilliseconds);
	}
}
