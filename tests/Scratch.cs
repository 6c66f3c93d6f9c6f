using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static Game;
public class Scratch
{
	readonly ITestOutputHelper o; public Scratch(ITestOutputHelper o) { this.o = o; }
	void P(Game g, string what) {
		var c = Get<CharacterController>(); var t = Get<TerrainHandler>(); var an = Find("MeshAni").GetComponent<Animator>();
		var p = c.transform.position;
		o.WriteLine($"{what} {Time.time:0.00} pos {p} v {c.rigidbody.velocity} h {p.y - t.GetHillHeightOnPosition(p):0.00} part {t.GetCurrentGroundedTerrainPartIndex()} state {an.GetCurrentAnimatorStateInfo(0).nameHash} score {Find("Score (GUIText)").GetComponent<GUIText>().text}");
	}
	[Fact]
	public void S()
	{
		using Game g = new Game();
		g.Click("Play (Button)"); g.Run(0.5f); g.Click("Endless (Button)"); g.Run(3.5f);
		int mark = g.Log.Count;
		g.Host.TouchDown(new Vector2(500,300)); 
		g.RunUntil(() => g.Count("[sound] sfx_LevelStart") > 0, 5, "start");
		var an = Find("MeshAni").GetComponent<Animator>(); int last = 0;
		g.RunUntil(() => Get<CharacterController>().transform.position.x > 160, 30, "x"); P(g, "push");
		g.Host.TouchUp();
		g.Host.Swipe(new Vector2(500,100), new Vector2(500,500)); P(g, "swiped up");
		for (int i = 0; i < 200; i++) { g.Step(); int st = an.GetCurrentAnimatorStateInfo(0).nameHash; if (st != last) { P(g, "state"); last = st; } if (i % 10 == 0) o.WriteLine("hist " + string.Join(" ", ((float[])typeof(CharacterController).GetField("heightAboveTerrainHistory", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(Get<CharacterController>())))); }
		foreach (var l in g.Since(mark)) o.WriteLine("   " + l);
		o.WriteLine("360 " + Animator.StringToHash("Base Layer.360") + " ff " + Animator.StringToHash("Base Layer.FRONTFLIP") + " air " + Animator.StringToHash("Base Layer.AIR_IDLE")+ " jump " + Animator.StringToHash("Base Layer.JUMP")+ " slow " + Animator.StringToHash("Base Layer.SLOW")+ " fast " + Animator.StringToHash("Base Layer.FAST"));
	}
}
