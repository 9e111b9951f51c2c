using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Play;

// The tutorial's gating and steps in a new game, the hidden-object taps, the ruby button of the
// not-enough window.
public class TutorialTests
{
	const string Cell = "GUID/SeedMenu/ItemContainer/SeedCell";

	// Runs the command and checks that the tutorial moved on to another step, or stayed.
	static void Step(string command, bool moves)
	{
		string before = Traning.serialized;
		Commands.Run(command);
		Assert.Equal(moves, before != Traning.serialized);
	}

	// The tutorial leads through its steps, gating the rest, and ends for good.
	[Fact]
	public void NewGamePlaysTheFirstTrainingThroughAndNotAgain()
	{
		Play.NewGame(save =>
		{
			EntityBase bed = PlayerEntities.getEnteties().First(e => e.WhoAmI == EntityTypes.GARDENBED);
			EntityBase other = PlayerEntities.getEnteties().First(e => e.WhoAmI == EntityTypes.FACTORY);
			Assert.True(Traning.Active);
			Assert.True(Shown("GUID/Traning/Button"));
			Assert.False(Traning.isEnabled(EnableAction.SHOP_OPEN));
			Assert.False(Traning.isEnabled(EnableAction.CONTROL));
			// the first step waits for its OK: a tap on the field does nothing
			Step("tap " + bed.ID, false);
			Assert.False(Shown("GUID/SeedMenu"));
			Step("click GUID/Traning/Button", true);

			// the step is kept over a restart and shown again
			string step = Traning.serialized, text = Scene.Find("GUID/Traning/Text").GetComponent<UILabel>().text;
			Play.Restart(save);
			Assert.Equal(step, Traning.serialized);
			Assert.Equal(text, Scene.Find("GUID/Traning/Text").GetComponent<UILabel>().text);
			Assert.True(Shown("GUID/Traning"));
			bed = PlayerEntities.getEnteties().First(e => e.ID == bed.ID);

			// the tap-a-bed step refuses another entity and takes an empty bed
			Step("tap " + other.ID, false);
			Assert.False(Shown("GUID/SeedMenu"));
			Step("tap " + bed.ID, true);
			int seeds = PlayerItems.itemCount("wheat");
			Step("dropon " + Cell + " " + bed.ID, true);
			Assert.Equal(PlaintState.GROW, bed.ActionState());
			Assert.Equal(seeds - 1, PlayerItems.itemCount("wheat"));
			Step("wait 70", true);
			Assert.Equal(PlaintState.READY, bed.ActionState());
			// the ripe bed shows the tool; the tap alone does not harvest
			Step("tap " + bed.ID, true);
			Assert.Equal(PlaintState.READY, bed.ActionState());
			Step("dropon " + Cell + " " + bed.ID, true);
			Assert.True(PlayerItems.itemCount("wheat") > seeds - 1);
			Assert.True(Shown("GUID/Traning/Button"));
			Step("click GUID/Traning/Button", true);

			Assert.False(Traning.Active);
			Assert.All(Enum.GetValues<EnableAction>(), a => Assert.True(Traning.isEnabled(a)));
			Assert.False(Shown("GUID/Traning"));
			Assert.True(Control.enableControl);
			// the end is saved at once: a new start does not run it again
			Play.Load(save);
			Assert.False(Traning.Active);
			Assert.False(Shown("GUID/Traning"));
			Assert.True(Control.enableControl);
		});
	}

	[Fact]
	public void TappedPiecesGoToTheItemsAndAFullSetIsTraded()
	{
		Play.NewGame(save =>
		{
			JSONObject recipe = new JSONObject(((TextAsset)Resources.Load("hidden", typeof(TextAsset))).text).GetField("recipes")[0];
			string[] pieces = recipe.GetField("ingridients").list.Select(i => i.GetField("name").str).ToArray();
			string prize = recipe.GetField("name").str;
			// the saved pieces are laid again
			JSONObject laid = new JSONObject(JSONObject.Type.ARRAY);
			for (int i = 0; i < pieces.Length; i++)
			{
				JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
				o.AddField("item", pieces[i]);
				o.AddField("x", 4f * i - 2f);
				o.AddField("z", 4f * i - 2f);
				laid.Add(o);
			}
			HiddenObjectProcessor.SerializedData = laid.print();
			HiddenObjectProcessor.instance.reGenerate(true, false);
			Scene.Frames(1);
			int prizes = PlayerItems.itemCount(prize);

			Input.SetMousePosition(new Vector3(-500, -500, 0));
			Assert.False(HiddenObjectProcessor.hit());
			for (int i = 0; i < pieces.Length; i++)
			{
				Commands.Run("tap " + pieces[i]);
				JSONObject left = new JSONObject(HiddenObjectProcessor.SerializedData);
				Assert.Equal(pieces.Length - 1 - i, left.list.Count);
				Assert.DoesNotContain(left.list, o => o.GetField("item").str == pieces[i]);
				if (i < pieces.Length - 1)
					Assert.Equal(1, PlayerItems.itemCount(pieces[i]));
			}
			// the full set became the recipe's item
			Assert.Equal(prizes + 1, PlayerItems.itemCount(prize));
			Assert.All(pieces, p => Assert.Equal(0, PlayerItems.itemCount(p)));
			// none left: new ones are laid
			HiddenObjectProcessor.instance.reGenerate(true, false);
			Assert.NotEmpty(new JSONObject(HiddenObjectProcessor.SerializedData).list);
		});
	}

	// The not-enough window's ruby button (no item) leaves the charge to the window: once.
	[Fact]
	public void MissingSeedsAreBoughtForTheirRubyPriceOnce()
	{
		Play.NewGame(save =>
		{
			Traning.serialized = TranStateNums.END_FIRST_TRANING.ToString();
			Play.Restart(save);
			EntityBase bed = PlayerEntities.getEnteties().First(e => e.WhoAmI == EntityTypes.GARDENBED);
			PlayerItems.RemoveItem("wheat", PlayerItems.itemCount("wheat"), null, "test");
			Commands.Run("tap " + bed.ID);
			Commands.Run("dropon " + Cell + " " + bed.ID);
			Assert.Equal(PlaintState.EMPTY, bed.ActionState());
			Assert.True(Shown("GUID/NotEnough/buyButton"));
			int rubies = PlayerItems.itemCount(PlayerItems.rubyName);
			int price = int.Parse(Scene.Find("GUID/NotEnough/buyButton/label").GetComponent<UILabel>().text);
			Assert.InRange(price, 1, rubies);
			ClickAndWait("GUID/NotEnough/buyButton");
			Assert.Equal(rubies - price, PlayerItems.itemCount(PlayerItems.rubyName));
			Assert.Equal(PlaintState.GROW, bed.ActionState());
			Assert.False(Shown("GUID/NotEnough"));
		});
	}
}
