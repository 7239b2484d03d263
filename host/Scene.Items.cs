using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The items and power-ups: placed by the level on platforms (their offsets put them just
		/// above the platform's top, where the hero lands) or by patterns.
		/// </summary>
		static void BuildItems()
		{
			BuildItem<ItemGameCoin>(LevelObject.ObjectType.ItemGameCoin, "GameCoin", 0.4f);
			BuildItem<ItemGary>(LevelObject.ObjectType.ItemGary, "Gary", 0.5f);
			BuildItem<ItemObject>(LevelObject.ObjectType.ItemClamToken, "ClamToken", 0.4f);
			BuildItem<ItemObject>(LevelObject.ObjectType.ItemMagnet, "Magnet", 0.5f);
			BuildItem<ItemObject>(LevelObject.ObjectType.ItemShield, "Shield", 0.5f);

			// The level tells the ointment's animator the strength of the ointment.
			ItemObject ointment = NewItem<ItemObject>(LevelObject.ObjectType.ItemOintment, "JellyOintement", 0.5f);
			Add<Animator>(ointment.gameObject).runtimeAnimatorController = Controller("Ointment");
			RegisterLevelObject(ointment);

			foreach (ItemFriend.FriendTypes friendType in new ItemFriend.FriendTypes[] { ItemFriend.FriendTypes.Puff, ItemFriend.FriendTypes.MrKrabs, ItemFriend.FriendTypes.Squidward })
			{
				ItemFriend friend = NewItem<ItemFriend>((LevelObject.ObjectType)System.Enum.Parse(typeof(LevelObject.ObjectType), "ItemFriend" + friendType), "Friend", 0.6f);
				friend.FriendType = friendType.ToString();
				RegisterLevelObject(friend);
			}

			ItemBubbleActivator activator = NewItem<ItemBubbleActivator>(LevelObject.ObjectType.ItemBubbleActivator, "BubbleActivator", 0.6f);
			activator.BubbleObject = Child(activator.gameObject, "Bubble");
			RegisterLevelObject(activator);

			// The coin bubbles rise while the hero is in a bubble; a tap on one pops it.
			ItemGameCoinBubble coinBubble = NewItem<ItemGameCoinBubble>(LevelObject.ObjectType.ItemGameCoinBubble, "GameCoinBubble", 0.6f);
			coinBubble.CoinObject = Child(coinBubble.gameObject, "Coin");
			coinBubble.BubbleObject = Child(coinBubble.gameObject, "Bubble");
			coinBubble.ArrowsObject = Child(coinBubble.gameObject, "Arrows");
			RegisterLevelObject(coinBubble);

			// The stick is held at the hero's side, under his feet.
			ItemPogoStick pogoStick = NewItem<ItemPogoStick>(LevelObject.ObjectType.ItemPogoStick, "PogoStick", 0.4f);
			pogoStick.BobAnchor = Child(pogoStick.gameObject, "BobAnchor").transform;
			pogoStick.BobAnchor.localPosition = new Vector3(0.3f, 0.2f, 0f);
			RegisterLevelObject(pogoStick);
		}

		static void BuildItem<T>(LevelObject.ObjectType type, string item, float size) where T : ItemObject
		{
			RegisterLevelObject(NewItem<T>(type, item, size));
		}

		static T NewItem<T>(LevelObject.ObjectType type, string item, float size) where T : ItemObject
		{
			T itemObject = NewLevelObject<T>(type, size, size);
			itemObject.Item = item;
			itemObject.ImmuneToProjectiles = true;
			return itemObject;
		}

		/// <summary>
		/// The spring and Patrick, landed on from above. Patrick's hit animation ends with him
		/// falling away.
		/// </summary>
		static void BuildJumpers()
		{
			RegisterLevelObject(NewJumper<JumpingObject>(LevelObject.ObjectType.JellySpring, 0.6f, 0.3f));

			JumpingPatrick patrick = NewJumper<JumpingPatrick>(LevelObject.ObjectType.JumpingPatrick, 0.9f, 0.5f);
			RuntimeAnimatorController controller = Controller("Patrick");
			controller.AddEvent("Hit", 0.5f, "OnHitAnimationFinished");
			Add<Animator>(patrick.gameObject).runtimeAnimatorController = controller;
			patrick.TriggersOnHit.Add("Hit");
			RegisterLevelObject(patrick);
		}

		static T NewJumper<T>(LevelObject.ObjectType type, float width, float height) where T : JumpingObject
		{
			T jumper = NewLevelObject<T>(type, width, height);
			jumper.JumpingType = type.ToString();
			jumper.OneWayCollision = true;
			jumper.SolidCollision = true;
			jumper.ImmuneToProjectiles = true;
			return jumper;
		}

		/// <summary>
		/// The transports stand on a platform; the hero who touches one is carried up (see
		/// GameData.TransportData) and let go of.
		/// </summary>
		static void BuildTransports()
		{
			TransportBalloons balloons = NewTransport<TransportBalloons>(LevelObject.ObjectType.TransportBalloons, Transport.TransportType.Balloons, 0.8f, 1.2f);
			balloons.BalloonObject = Child(balloons.gameObject, "Balloons");
			Add<Animator>(balloons.BalloonObject).runtimeAnimatorController = Controller("Balloons");
			balloons.BobAnchor.localPosition = new Vector3(0f, -0.6f, 0f);
			RegisterLevelObject(balloons);

			TransportTaxi taxi = NewTransport<TransportTaxi>(LevelObject.ObjectType.TransportTaxi, Transport.TransportType.Taxi, 1.2f, 0.7f);
			taxi.TaxiObject = Child(taxi.gameObject, "Taxi");
			taxi.BobAnchor.localPosition = new Vector3(0.2f, -0.1f, 0f);
			RegisterLevelObject(taxi);

			TransportRocket rocket = NewTransport<TransportRocket>(LevelObject.ObjectType.TransportRocket, Transport.TransportType.Rocket, 0.5f, 1.2f);
			rocket.RocketObject = Child(rocket.gameObject, "Rocket");
			Add<Animator>(rocket.RocketObject).runtimeAnimatorController = Controller("Rocket");
			rocket.RocketParticleFXPrefab = Fx("RocketJet");
			rocket.BobAnchor.localPosition = new Vector3(0f, 0.2f, 0f);
			RegisterLevelObject(rocket);
		}

		static T NewTransport<T>(LevelObject.ObjectType type, Transport.TransportType transportType, float width, float height) where T : TransportObject
		{
			T transport = NewLevelObject<T>(type, width, height);
			transport.GetComponent<CollisionBoxBehaviour>().Center = new Vector2(0f, height / 2f);
			transport.TransportType = transportType.ToString();
			transport.BobAnchor = Child(transport.gameObject, "BobAnchor").transform;
			transport.ImmuneToProjectiles = true;
			return transport;
		}

		/// <summary>
		/// The animator controller of that character, as the engine's art gives it.
		/// </summary>
		static RuntimeAnimatorController Controller(string name)
		{
			return Resources.Load<RuntimeAnimatorController>("Animations/" + name + "/" + name + "_Controller");
		}

		/// <summary>
		/// The hero's shooting clip: the snout shows from its start to its end. Each costume has the
		/// same controller.
		/// </summary>
		static void BuildAnimationEvents()
		{
			RuntimeAnimatorController bob = Controller("Bob");
			bob.AddEvent("Shoot", 0f, "OnShootingAnimationStarted");
			bob.AddEvent("Shoot", 0.3f, "OnShootingAnimationEnded");
			foreach (Bob.Costumes costume in System.Enum.GetValues(typeof(Bob.Costumes)))
			{
				Resources.Register("Costumes/" + costume + "/" + bob.name, bob);
			}
		}
	}
}
