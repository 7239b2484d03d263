using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The shell game after a run with the golden clam: a curtain falls (then the shells show
		/// behind it) and opens, six shells open on their prizes, close, shuffle and come back; a
		/// tap on one (Shell1..Shell6) wins its prize; then try again (for a price) or continue.
		/// </summary>
		static ShellGame BuildShellGame(GameObject go, GameHUD hud)
		{
			go.SetActive(false);
			ShellGame shellGame = Add<ShellGame>(go);
			shellGame.BackgroundGroup = Child(go, "Background");

			// The first curtain falls in half a second, then its halves part over a second; the
			// one after a paid retry takes half as long.
			shellGame.DrapeGroup = Child(go, "Drapes");
			WaitingTween<TweenAlpha>(shellGame.DrapeGroup, shellGame, null, 0f, 0.5f);
			shellGame.LowerDrapeAnim = WaitingTween<TweenPosition>(Child(shellGame.DrapeGroup, "LowerDrape"), shellGame, "DrapeDownCB", 0f, 0.5f);
			shellGame.LeftDrapeAnim = WaitingTween<TweenPosition>(Child(shellGame.DrapeGroup, "LeftDrape"), shellGame, "DrapeOpenCB", 0.5f, 1f);
			shellGame.RightDrapeAnim = WaitingTween<TweenPosition>(Child(shellGame.DrapeGroup, "RightDrape"), shellGame, null, 0.5f, 1f);
			shellGame.DrapePopup = WaitingTween<TweenScale>(Child(shellGame.DrapeGroup, "Popup"), shellGame, null, 0f, 0.5f);
			shellGame.DrapeFastGroup = Child(go, "FastDrapes");
			shellGame.LowerDrapeFastAnim = WaitingTween<TweenPosition>(Child(shellGame.DrapeFastGroup, "LowerDrape"), shellGame, "DrapeDownCB", 0f, 0.25f);
			shellGame.LeftDrapeFastAnim = WaitingTween<TweenPosition>(Child(shellGame.DrapeFastGroup, "LeftDrape"), shellGame, "DrapeOpenCB", 0.25f, 0.5f);
			shellGame.RightDrapeFastAnim = WaitingTween<TweenPosition>(Child(shellGame.DrapeFastGroup, "RightDrape"), shellGame, null, 0.25f, 0.5f);
			shellGame.DrapeFastGroup.SetActive(false);

			shellGame.ShellGroup = Child(go, "Shells");
			shellGame.PickOneLabel = Label(shellGame.ShellGroup, "PickOne", "Pick a shell!");
			shellGame.ShellTemplate = BuildShellTemplate(Child(shellGame.ShellGroup, "Shell"));
			// A tap on a slot reaches the shell placed in it.
			shellGame.ShellObject = new Transform[6];
			for (int i = 0; i < shellGame.ShellObject.Length; ++i)
			{
				GameObject slot = Button(shellGame.ShellGroup, "Shell" + (i + 1), null, "ClickOnShell");
				slot.GetComponent<UIButtonMessage>().includeChildren = true;
				slot.transform.localPosition = new Vector3((i % 3 - 1) * 200f, i < 3 ? 100f : -100f, 0f);
				shellGame.ShellObject[i] = slot.transform;
			}
			shellGame.CenterHook = Child(shellGame.ShellGroup, "Center").transform;
			shellGame.RewardPool = new string[]
			{
				"ShellReward_CoinLow", "ShellReward_CoinMedium", "ShellReward_CoinHigh",
				"Consumable_KrabbyPatty", "Consumable_Shield", "Consumable_HeadStart"
			};

			shellGame.EndGameGroup = Child(go, "EndGame");
			shellGame.EndGameTextWinItem = Label(shellGame.EndGameGroup, "YouWin", string.Empty);
			shellGame.EndGameTryAgainCost = Label(Button(shellGame.EndGameGroup, "TryAgain", shellGame, "TryAgainCB"), "TryAgainPrice", string.Empty);
			Button(shellGame.EndGameGroup, "Continue", shellGame, "ContinueCB");
			return shellGame;
		}

		/// <summary>
		/// One shell: its open and closed looks, the prize icon (raised over the coin value when
		/// the prize is coins) that fades in as it opens, and the fades of the whole shell.
		/// </summary>
		static ShellGameTemplate BuildShellTemplate(GameObject go)
		{
			ShellGameTemplate shell = Add<ShellGameTemplate>(go);
			shell.OpenSprite = Add<UISprite>(Child(go, "Open"));
			shell.CloseSprite = Add<UISprite>(Child(go, "Closed"));
			shell.IconGroup = Child(go, "Prize");
			GameObject iconOffset = Child(shell.IconGroup, "IconOffset");
			iconOffset.transform.localPosition = new Vector3(0f, 15f, 0f);
			shell.Icon = Add<UISprite>(Child(iconOffset, "Icon"));
			shell.AlphaIconAnim = WaitingTween<TweenAlpha>(shell.Icon.gameObject, shell, "AlphaAnimOver", 0f, 0.5f);
			((TweenAlpha)shell.AlphaIconAnim).from = 0f;
			shell.CoinValue = Label(shell.IconGroup, "PrizeCoins", string.Empty);
			shell.ScaleIconAnim = WaitingTween<TweenScale>(go, shell, null, 0f, 0.25f);
			((TweenScale)shell.ScaleIconAnim).from = new Vector3(1.25f, 1.25f, 1f);
			shell.AlphaShellAnim = WaitingTween<TweenAlpha>(go, shell, null, 0f, 0.25f);
			((TweenAlpha)shell.AlphaShellAnim).from = 0f;
			return shell;
		}

		/// <summary>
		/// A tween that waits until played, telling receiver's callback (if any) when it ends.
		/// </summary>
		static T WaitingTween<T>(GameObject go, Component receiver, string callback, float delay, float duration) where T : UITweener
		{
			T tween = Add<T>(go);
			tween.enabled = false;
			tween.delay = delay;
			tween.duration = duration;
			tween.eventReceiver = receiver.gameObject;
			tween.callWhenFinished = callback;
			return tween;
		}
	}
}
