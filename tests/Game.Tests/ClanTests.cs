using System;
using System.Linq;
using UnityEngine;
using Xunit;

[CollectionDefinition("clan")]
public class ClanCollection : ICollectionFixture<GameFixture> { }

[Collection("clan")]
public class ClanTests
{
	readonly GameFixture game;
	public ClanTests(GameFixture game) { this.game = game; }

	[Fact]
	public void debug()
	{
		var d = GenericBaseDialog<ClanDialog>.show_dialog();
		Host.run_for(1);
		var info = d.info_panel;
		var ud = info.user_description;
		Console.WriteLine("DBG " + TextScreen.path(d.gameObject) + " ud=" + (ud == null ? "null" : TextScreen.path(ud.gameObject)) + " panel=" + (ud == null || ud.panel == null ? "null" : TextScreen.path(ud.panel.gameObject)) + " anchor=" + (ud?.panel?.bottomAnchor == null));
	}
}
