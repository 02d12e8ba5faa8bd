/*
 * Holds the board-side model of an 8x8 match-three level: tuning constants, two value structs that
 * merge partial match and destroy tallies, a state-machine controller for animated cell props, and
 * GameContext, which owns one level session. GameContext's constructor builds style lookups from
 * MainModel.Instance.ItemSetup filtered by game style and creates the match controller, movement
 * detector and powers. The caller then fills the board with GenerateProps plus GenerateItems, or
 * with RestoreGameField from a save. Each frame GameContext.Update drives the controllers, the
 * items and Grid.UpdateList, and reshuffles the board when no move is left. Props join
 * Grid.UpdateList only while they animate, views come from MainModel pools, and SafeChecks warns
 * when a pool or the list is not back to its resting state.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.Runtime;
using UnityEngine;

namespace Assets.Scripts.Model
{
	public static class Constants
	{
		/// <summary>
		/// Cells are indexed row-major as y * GridWidth + x throughout, so (x=3, y=2) is index 19
		/// and the index range is 0..63.
		/// </summary>
		public const int GridWidth = 8;

		public const int GridHeight = 8;

		public const float HintDelayTime = 10f;

		public const float ItemFallVelocity = 10f;

		public const float ItemSize = 0.6f;

		public const float ItemFirstRespawnDelayByRow = 0.35f;

		public const float ItemFirstRespawnDelay = 0.1f;

		public const float ItemMoveVelocity = 2.5f;

		public const float ItemMergeVelocity = 2.5f;

		public const int LineCombo = 4;

		public const float MergeDelay = 0.25f;

		public const float DestroyDelay = 0.2f;

		public const float MagicDestroyDelay = 0.25f;

		public const float SerializationTime = 15f;

		public const int GrayGolemMana = 80;

		public const int BlueGolemMana = 100;

		public const float PropRespawnTime = 0.5f;

		public const int Chapters = 9;

		public const int LevelsPerChapter = 35;

		/// <summary>
		/// Must equal Chapters * LevelsPerChapter (9 * 35 = 315); change these together.
		/// </summary>
		public const int Levels = 315;

		/// <summary>
		/// These pool sizes are the full counts; SafeChecks logs a warning when a pool holds a
		/// different number, which means views were taken and not returned.
		/// </summary>
		public const int ItemPoolSize = 192;

		public const int EffectPoolSize = 64;

		public const int StaticPropPoolSize = 192;

		public const int DynamicPropPoolSize = 128;

		public static readonly object Lock = new object();
	}
}
namespace Assets.Scripts.Model
{
	/// <summary>
	/// Tally of one matched run along a line, with the index range it covers, whether it holds a
	/// special item and a preferred swap index; -1 in an index field means unset.
	/// </summary>
	public struct CountResult
	{
		public int Count;

		public bool HasSpecial;

		public int MinIndex;

		public int MaxIndex;

		public int SwapIndex;

		/// <summary>
		/// Starts with all indices unset, so two results built only by this constructor cannot be
		/// merged: the merging constructor throws when both sides lack a MinIndex or a MaxIndex.
		/// </summary>
		public CountResult(int count)
		{
			Count = count;
			HasSpecial = false;
			SwapIndex = -1;
			MinIndex = -1;
			MaxIndex = -1;
		}

		/// <summary>
		/// Joins two partial runs: counts add, the index range widens over whichever sides are set,
		/// and r1's swap index wins when set. Example: {Count 2, Min 3, Max 4} with {Count 1, Min
		/// 6, Max 6} gives Count 3, Min 3, Max 6.
		/// </summary>
		public CountResult(CountResult r1, CountResult r2)
		{
			Count = r1.Count + r2.Count;
			if (r1.MinIndex != -1 && r2.MinIndex != -1)
			{
				MinIndex = Mathf.Min(r1.MinIndex, r2.MinIndex);
			}
			else if (r1.MinIndex != -1)
			{
				MinIndex = r1.MinIndex;
			}
			else if (r2.MinIndex != -1)
			{
				MinIndex = r2.MinIndex;
			}
			else
			{
				throw new Exception("r1.MinIndex == -1 && r2.MinIndex == -1");
			}
			if (r1.MaxIndex != -1 && r2.MaxIndex != -1)
			{
				MaxIndex = Mathf.Max(r1.MaxIndex, r2.MaxIndex);
			}
			else if (r1.MaxIndex != -1)
			{
				MaxIndex = r1.MaxIndex;
			}
			else if (r2.MaxIndex != -1)
			{
				MaxIndex = r2.MaxIndex;
			}
			else
			{
				throw new Exception("r1.MaxIndex == -1 && r2.MaxIndex == -1");
			}
			HasSpecial = r1.HasSpecial | r2.HasSpecial;
			SwapIndex = ((r1.SwapIndex != -1) ? r1.SwapIndex : r2.SwapIndex);
		}

		public int ComboLevel
		{
			get
			{
				// A run containing a special item always reports level 1, whatever its length, so
				// a special run of 5 rates as 1.
				return HasSpecial ? 1 : Count;
			}
		}

		public int GenerateSwapIndex()
		{
			// Uses the stored swap index when set, otherwise picks one in MinIndex..MaxIndex; the
			// + 1 makes MaxIndex reachable with an exclusive upper bound, the same convention the
			// groupIds draws below rely on.
			return (SwapIndex != -1) ? SwapIndex : Rnd.Range(MinIndex, MaxIndex + 1);
		}
	}
}
namespace Assets.Scripts.Model
{
	/// <summary>
	/// Accumulates a count and a summed position so that merged results can report a centroid.
	/// </summary>
	public struct DestroyResult
	{
		public readonly int Count;

		public readonly Vector3 Position;

		public DestroyResult(int count, Vector3 position)
		{
			Count = count;
			Position = position;
		}

		public Vector3 AveragePosition
		{
			get
			{
				// A zero count divides by 1 instead, returning the raw summed position. Example:
				// (1, (2,0,0)) + (1, (4,0,0)) gives Count 2, Position (6,0,0) and average (3,0,0).
				return Position / ((Count == 0) ? 1 : Count);
			}
		}

		public static DestroyResult operator +(DestroyResult r1, DestroyResult r2)
		{
			return new DestroyResult(r1.Count + r2.Count, r1.Position + r2.Position);
		}
	}
}
namespace Assets.Scripts.Model
{
	/// <summary>
	/// Drives one animated prop on a grid cell through respawn, idle, block and explode states. The
	/// controller sits in Grid.UpdateList only while its state needs per-frame work; node remembers
	/// its list entry so it can be removed directly.
	/// </summary>
	public class DynamicPropController : IUpdateItem
	{
		/// <summary>
		/// Each state receives the Update, Explode and Block calls forwarded by the controller and
		/// moves on by replacing controller.state.
		/// </summary>
		internal abstract class State
		{
			protected readonly DynamicPropController controller;

			public abstract void Update(float deltaTime);

			public abstract void Explode();

			public abstract void Block();

			protected State(DynamicPropController controller)
			{
				this.controller = controller;
			}
		}

		/// <summary>
		/// Fades the prop in from fully transparent to the style colour over PropRespawnTime, then
		/// goes idle.
		/// </summary>
		private class RespawnState : State
		{
			private readonly Color startColor;

			private readonly Color targetColor;

			private float respawnTime = Constants.PropRespawnTime;

			public RespawnState(DynamicPropController controller)
				: base(controller)
			{
				GameStyleItem gameStyleItem = controller.Context.MapPropStyles[controller.PropType];
				controller.View.SpriteAnimator.Play(gameStyleItem.AnimationIdle);
				controller.View.MainSprite.scale = new Vector3(gameStyleItem.Scale, gameStyleItem.Scale, gameStyleItem.Scale);
				startColor = gameStyleItem.Color;
				startColor.a = 0f;
				targetColor = gameStyleItem.Color;
				controller.View.MainSprite.color = startColor;
				// Every state except IdleState adds the controller to the update list in its
				// constructor, so each transition out of a registered state must call
				// UnlinkFromUpdates first or the controller would sit in the list twice.
				controller.node = controller.Context.Grid.UpdateList.AddLast(controller);
			}

			public override void Update(float deltaTime)
			{
				respawnTime -= deltaTime;
				// The lerp factor runs from 1 down to 0 as time passes, moving from startColor
				// (alpha 0) to targetColor; after 0.25 of the 0.5 seconds the factor is 0.5 and
				// the prop is half faded in.
				controller.View.MainSprite.color = Color.Lerp(targetColor, startColor, respawnTime / Constants.PropRespawnTime);
				if (respawnTime <= 0f)
				{
					controller.View.MainSprite.color = targetColor;
					controller.UnlinkFromUpdates();
					controller.state = new IdleState(controller);
				}
			}

			/// <summary>
			/// An explosion cuts the fade short: snap to full colour, then hand over to
			/// ExplodeState, which registers again.
			/// </summary>
			public override void Explode()
			{
				controller.UnlinkFromUpdates();
				controller.View.MainSprite.color = targetColor;
				controller.state = new ExplodeState(controller);
			}

			public override void Block()
			{
				controller.UnlinkFromUpdates();
				controller.View.MainSprite.color = targetColor;
				controller.state = new BlockState(controller);
			}
		}

		/// <summary>
		/// Resting state: it does no per-frame work and is not in the update list, so Explode and
		/// Block can switch away without unlinking.
		/// </summary>
		private class IdleState : State
		{
			public IdleState(DynamicPropController controller)
				: base(controller)
			{
				GameStyleItem gameStyleItem = controller.Context.MapPropStyles[controller.PropType];
				controller.View.SpriteAnimator.Play(gameStyleItem.AnimationIdle);
				controller.View.MainSprite.color = gameStyleItem.Color;
			}

			public override void Update(float deltaTime)
			{
			}

			public override void Explode()
			{
				controller.state = new ExplodeState(controller);
			}

			public override void Block()
			{
				controller.state = new BlockState(controller);
			}
		}

		/// <summary>
		/// Plays the explode animation and sound, then, once the animator stops, fades alpha to
		/// zero over ExplodeDelay seconds and calls Cleanup, which returns the view to the pool.
		/// Further Explode or Block calls are ignored.
		/// </summary>
		private class ExplodeState : State
		{
			private const float ExplodeDelay = 2f;

			private float explodeDelay;

			private readonly Color startColor;

			private readonly Color endColor;

			public ExplodeState(DynamicPropController controller)
				: base(controller)
			{
				GameStyleItem gameStyleItem = controller.Context.MapPropStyles[controller.PropType];
				controller.View.SpriteAnimator.Play(gameStyleItem.AnimationExplode);
				explodeDelay = ExplodeDelay;
				controller.node = controller.Context.Grid.UpdateList.AddLast(controller);
				// The grid slot is cleared at once, so the cell no longer holds this prop while
				// the animation and fade still run; Cleanup's ReferenceEquals check later leaves
				// the slot alone.
				controller.Context.Grid.DynamicProps[controller.Y * Constants.GridWidth + controller.X] = null;
				startColor = controller.View.MainSprite.color;
				endColor = startColor;
				endColor.a = 0f;
				Sounds.PlaySound(gameStyleItem.SoundExplode);
			}

			public override void Update(float deltaTime)
			{
				if (!controller.View.SpriteAnimator.Playing)
				{
					explodeDelay -= deltaTime;
					// Same falling factor as in respawn: from 1 to 0 the colour goes from the
					// current colour to fully transparent.
					controller.View.MainSprite.color = Color.Lerp(endColor, startColor, explodeDelay / ExplodeDelay);
					if (explodeDelay <= 0f)
					{
						controller.Cleanup();
					}
				}
			}

			public override void Explode()
			{
			}

			public override void Block()
			{
			}
		}

		/// <summary>
		/// Plays the block animation and sound, stays registered until the animator stops, then
		/// unlinks and returns to idle; repeated hits during the animation are ignored.
		/// </summary>
		private class BlockState : State
		{
			public BlockState(DynamicPropController controller)
				: base(controller)
			{
				GameStyleItem gameStyleItem = controller.Context.MapPropStyles[controller.PropType];
				controller.View.SpriteAnimator.Play(gameStyleItem.AnimationBlock);
				controller.node = controller.Context.Grid.UpdateList.AddLast(controller);
				Sounds.PlaySound(gameStyleItem.SoundBlock);
			}

			public override void Update(float deltaTime)
			{
				if (!controller.View.SpriteAnimator.Playing)
				{
					controller.UnlinkFromUpdates();
					controller.state = new IdleState(controller);
				}
			}

			public override void Explode()
			{
			}

			public override void Block()
			{
			}
		}

		public readonly GameModel.PropType PropType;

		public readonly GameContext Context;

		public DynamicPropView View;

		public readonly int X;

		public readonly int Y;

		/// <summary>
		/// Non-null exactly while the controller is in Grid.UpdateList; UnlinkFromUpdates depends
		/// on this to avoid double removal.
		/// </summary>
		private LinkedListNode<IUpdateItem> node;

		internal State state;

		/// <summary>
		/// Takes a view from the dynamic prop pool, places it at the cell's world position plus a
		/// per-type offset and starts in RespawnState, so every new prop fades in and is updated
		/// until it settles.
		/// </summary>
		public DynamicPropController(int x, int y, GameModel.PropType propType, GameContext context)
		{
			X = x;
			Y = y;
			PropType = propType;
			Context = context;
			View = MainModel.Instance.DynamicPropPool.Pop();
			View.GameObject.SetActive(true);
			View.Transform.localPosition = GridModel.WorldPos(X, Y) + ItemController.PropPosition(PropType);
			state = new RespawnState(this);
		}

		public void Update(float deltaTime)
		{
			if (state != null)
			{
				state.Update(deltaTime);
			}
		}

		/// <summary>
		/// Can be called repeatedly: the view goes back to the pool once and is nulled, the grid
		/// slot is cleared only if it still points at this controller, and a null state turns later
		/// Update, Explode and Block calls into no-ops.
		/// </summary>
		public void Cleanup()
		{
			if (View != null)
			{
				View.GameObject.SetActive(false);
				MainModel.Instance.DynamicPropPool.Push(View);
				View = null;
			}
			if (object.ReferenceEquals(Context.Grid.DynamicProps[Y * Constants.GridWidth + X], this))
			{
				Context.Grid.DynamicProps[Y * Constants.GridWidth + X] = null;
			}
			UnlinkFromUpdates();
			state = null;
		}

		public void Explode()
		{
			if (state != null)
			{
				state.Explode();
			}
		}

		public void Block()
		{
			if (state != null)
			{
				state.Block();
			}
		}

		private void UnlinkFromUpdates()
		{
			if (node != null)
			{
				Context.Grid.UpdateList.Remove(node);
				node = null;
			}
		}
	}
}
namespace Assets.Scripts.Model
{
	/// <summary>
	/// Caches the root object, its transform and the first sprite and animator components for a
	/// pooled prop view.
	/// </summary>
	public class DynamicPropView
	{
		public readonly GameObject GameObject;

		public readonly Transform Transform;

		public readonly tk2dSprite MainSprite;

		public readonly tk2dSpriteAnimator SpriteAnimator;

		public DynamicPropView(GameObject gameObject)
		{
			GameObject = gameObject;
			Transform = gameObject.transform;
			// Searches the root first, then active children, then all children including inactive
			// ones; if no sprite exists anywhere, indexing [0] on the empty array throws.
			MainSprite = (gameObject.GetComponent<tk2dSprite>() ?? gameObject.GetComponentInChildren<tk2dSprite>() ?? gameObject.GetComponentsInChildren<tk2dSprite>(true)[0]);
			SpriteAnimator = (gameObject.GetComponent<tk2dSpriteAnimator>() ?? gameObject.GetComponentInChildren<tk2dSpriteAnimator>() ?? gameObject.GetComponentsInChildren<tk2dSpriteAnimator>(true)[0]);
		}
	}
}
namespace Assets.Scripts.Model
{
	/// <summary>
	/// One level session: the grid, style lookups for the chosen game style, swap limits, powers,
	/// selection, and the reshuffle and save logic.
	/// </summary>
	public class GameContext
	{
		public readonly GridModel Grid = new GridModel();

		public readonly string LevelId;

		public readonly int LevelIndex;

		public Point Selection;

		/// <summary>
		/// Keyed by GroupId; groupIds lists the same ids in setup order and is what random item
		/// draws pick from. A duplicate GroupId within one game style makes Dictionary.Add throw.
		/// </summary>
		public readonly Dictionary<int, GameStyleItem> MapItemStyles = new Dictionary<int, GameStyleItem>();

		public readonly Dictionary<GameModel.EffectType, GameStyleItem> MapEffectStyles = new Dictionary<GameModel.EffectType, GameStyleItem>();

		public readonly Dictionary<GameModel.PropType, GameStyleItem> MapPropStyles = new Dictionary<GameModel.PropType, GameStyleItem>();

		public GameStyleSpecific GameStyle;

		public readonly GameModel.PlayerData Player;

		public readonly bool IsSwapLimited;

		public readonly int SwapCount;

		public readonly int BestSwapCount;

		public readonly int GoodSwapCount;

		public readonly int FieldCount;

		public readonly Dictionary<GameModel.EffectType, PowerController> Powers;

		public int DestroyedItems;

		private readonly List<int> groupIds;

		private readonly MovementDetector movementDetector;

		private readonly MatchThreeController matchThreeController;

		private readonly GameLevelModel levelModel;

		/// <summary>
		/// Static, so shared by all contexts; DiscardItems fills it and GenerateItems consumes it
		/// within the same HandleNoMoves call.
		/// </summary>
		private static readonly Dictionary<GameModel.EffectType, int> MapEffectCount = new Dictionary<GameModel.EffectType, int>();

		/// <summary>
		/// GameStyle ends up as the last matching entry in ItemSetup.GameStyles, or null if none
		/// matches. IsSwapLimited is false for a SwapLimit of zero or below. GoodSwapCount lies 60%
		/// of the way from BestSwapLimit to SwapLimit with integer truncation: SwapLimit 30 and
		/// BestSwapLimit 20 give 10 * 60 / 100 + 20 = 26. SafeChecks at the end reports anything a
		/// previous session left behind.
		/// </summary>
		public GameContext(GameModel.GameStyle gameStyle, GameLevelModel levelModel, int levelIndex)
		{
			LevelId = levelModel.LevelId;
			this.levelModel = levelModel;
			LevelIndex = levelIndex;
			Selection = Point.Invalid;
			movementDetector = new MovementDetector(this);
			matchThreeController = new MatchThreeController(Grid, this);
			groupIds = new List<int>();
			InitItems(gameStyle);
			InitEffects(gameStyle);
			InitProps(gameStyle);
			GameStyleSpecific[] gameStyles = MainModel.Instance.ItemSetup.GameStyles;
			for (int i = 0; i < gameStyles.Length; i++)
			{
				if (gameStyles[i].GameStyle == gameStyle)
				{
					GameStyle = gameStyles[i];
				}
			}
			Player = Persistence.Database.Player;
			IsSwapLimited = levelModel.SwapLimit > 0;
			SwapCount = levelModel.SwapLimit;
			BestSwapCount = levelModel.BestSwapLimit;
			GoodSwapCount = (levelModel.SwapLimit - levelModel.BestSwapLimit) * 60 / 100 + levelModel.BestSwapLimit;
			FieldCount = levelModel.Fields.Length;
			Powers = new Dictionary<GameModel.EffectType, PowerController>();
			Powers.Add(GameModel.EffectType.NearbyBonus3X3, new PowerController(this, GameModel.EffectType.NearbyBonus3X3, 120));
			Powers.Add(GameModel.EffectType.BonusHorizontal, new PowerController(this, GameModel.EffectType.BonusHorizontal, 150));
			Powers.Add(GameModel.EffectType.BonusVertical, new PowerController(this, GameModel.EffectType.BonusVertical, 180));
			SafeChecks();
		}

		private void InitProps(GameModel.GameStyle gameStyle)
		{
			foreach (GameStyleItem gameStyleItem in MainModel.Instance.ItemSetup.Props)
			{
				if (gameStyleItem.GameStyle == gameStyle)
				{
					MapPropStyles.Add(gameStyleItem.PropType, gameStyleItem);
				}
			}
		}

		private void InitEffects(GameModel.GameStyle gameStyle)
		{
			foreach (GameStyleItem gameStyleItem in MainModel.Instance.ItemSetup.Effects)
			{
				if (gameStyleItem.GameStyle == gameStyle)
				{
					MapEffectStyles.Add(gameStyleItem.EffectType, gameStyleItem);
				}
			}
		}

		private void InitItems(GameModel.GameStyle gameStyle)
		{
			ItemSetup itemSetup = MainModel.Instance.ItemSetup;
			for (int i = 0; i < itemSetup.Items.Length; i++)
			{
				GameStyleItem gameStyleItem = itemSetup.Items[i];
				if (gameStyleItem.GameStyle != gameStyle)
				{
					continue;
				}
				if (gameStyleItem.GroupId <= 0)
				{
					throw new ArgumentException("group Id must not be <= 0");
				}
				groupIds.Add(gameStyleItem.GroupId);
				MapItemStyles.Add(gameStyleItem.GroupId, gameStyleItem);
			}
		}

		/// <summary>
		/// Order per frame: match logic, move detection, items and then update-list entries,
		/// powers, and last the reshuffle check, which runs only when the grid is ready, no move
		/// exists and no holes are detected.
		/// </summary>
		public void Update(float deltaTime, float time)
		{
			matchThreeController.Update(deltaTime);
			movementDetector.Update(deltaTime);
			UpdateItems(deltaTime, time);
			foreach (KeyValuePair<GameModel.EffectType, PowerController> power in Powers)
			{
				power.Value.Update(deltaTime);
			}
			if (Grid.IsReady && !movementDetector.HasMoves && !movementDetector.HolesDetected)
			{
				HandleNoMoves();
			}
		}

		private void UpdateItems(float deltaTime, float time)
		{
			for (int i = 0; i < Grid.Items.Length; i++)
			{
				ItemController itemController = Grid.Items[i];
				if (itemController != null)
				{
					itemController.Update(deltaTime, time);
				}
			}
			// The next node is read before calling Update because an entry may unlink itself
			// during its own update, for example a finished respawn or an explosion's Cleanup.
			LinkedListNode<IUpdateItem> linkedListNode = Grid.UpdateList.First;
			while (linkedListNode != null)
			{
				LinkedListNode<IUpdateItem> next = linkedListNode.Next;
				linkedListNode.Value.Update(deltaTime);
				linkedListNode = next;
			}
		}

		/// <summary>
		/// Refills every non-hole cell until CountMoves(false) reports at least 9 moves, then
		/// scatters the carried-over effects and puts every item into its initialize state.
		/// </summary>
		public void GenerateItems(Dictionary<GameModel.EffectType, int> effectCount)
		{
			while (true)
			{
				PrepareCells();
				if (movementDetector.CountMoves(false) >= 9)
				{
					break;
				}
			}
			RestoreEffects(effectCount);
			for (int i = 0; i < Grid.Items.Length; i++)
			{
				ItemController itemController = Grid.Items[i];
				if (itemController != null)
				{
					itemController.SetState(new ItemInitializeState(itemController));
				}
			}
		}

		/// <summary>
		/// Rebuilds the board from Player.CurrentGame: props first, then an item for each non-hole
		/// cell whose saved group id is still a known style. Index 19 maps to x = 3, y = 2. An
		/// unknown group id leaves the cell empty and increments Grid.WorldVersion.
		/// </summary>
		public void RestoreGameField()
		{
			GameModel.GameData currentGame = Player.CurrentGame;
			for (int i = 0; i < currentGame.Cells.Length; i++)
			{
				GameModel.SerializedCell serializedCell = currentGame.Cells[i];
				CreateProps(i, serializedCell.PropType);
				if (!MapItemStyles.ContainsKey(serializedCell.GroupId))
				{
					Grid.WorldVersion++;
					continue;
				}
				int x = i % Constants.GridWidth;
				int y = (i - x) / Constants.GridWidth;
				if (!Grid.IsHole(x, y))
				{
					ItemController itemController = new ItemController(serializedCell.GroupId, Grid, this);
					itemController.X = x;
					itemController.Y = y;
					itemController.Effect = serializedCell.EffectType;
					Grid.Items[i] = itemController;
					itemController.SetState(new ItemInitializeState(itemController));
				}
			}
		}

		/// <summary>
		/// Removes existing props, then decodes the field's five masks: entry i is row y = i and
		/// bit j is column x = j. For example, BlockedCells[2] = 8 sets bit 3, marking (x=3, y=2)
		/// blocked. Flags on one cell combine, and each array needs at least GridHeight entries.
		/// </summary>
		public void GenerateProps(int index)
		{
			DestroyProps();
			GameFieldModel field = levelModel.Fields[index].Field;
			int propCells = 0;
			for (int i = 0; i < Constants.GridHeight; i++)
			{
				for (int j = 0; j < Constants.GridWidth; j++)
				{
					GameModel.PropType propType = GameModel.PropType.None;
					if ((field.BlockedCells[i] & (1 << j)) != 0)
					{
						propType |= GameModel.PropType.Block;
					}
					if ((field.LockCells[i] & (1 << j)) != 0)
					{
						propType |= GameModel.PropType.Lock;
					}
					if ((field.SkullCells[i] & (1 << j)) != 0)
					{
						propType |= GameModel.PropType.Stone;
					}
					if ((field.SpiderCells[i] & (1 << j)) != 0)
					{
						propType |= GameModel.PropType.Spider;
					}
					if ((field.HoleCells[i] & (1 << j)) != 0)
					{
						propType |= GameModel.PropType.Hole;
					}
					if (propType != GameModel.PropType.None)
					{
						propCells++;
					}
					CreateProps(i * Constants.GridWidth + j, propType);
				}
			}
			if (propCells == 0)
			{
				Debug.LogWarning("no props on field: " + index + " in level: " + LevelId);
			}
		}

		/// <summary>
		/// Block and Hole both go into BackProps, with Hole written second; a hole also sends any
		/// item in that cell to a simple destroy state. Lock takes precedence over Stone for
		/// FrontProps, and Spider becomes a dynamic prop.
		/// </summary>
		private void CreateProps(int i, GameModel.PropType type)
		{
			int x = i % Constants.GridWidth;
			int y = (i - x) / Constants.GridWidth;
			if ((type & GameModel.PropType.Block) != 0)
			{
				Grid.BackProps[i] = new StaticPropController(x, y, GameModel.PropType.Block, this);
			}
			if ((type & GameModel.PropType.Hole) != 0)
			{
				ItemController itemController = Grid.Items[i];
				if (itemController != null)
				{
					itemController.SetState(new ItemSimpleDestroyState(itemController, 0f, false, false, 0));
				}
				Grid.BackProps[i] = new StaticPropController(x, y, GameModel.PropType.Hole, this);
			}
			if ((type & GameModel.PropType.Lock) != 0)
			{
				Grid.FrontProps[i] = new StaticPropController(x, y, GameModel.PropType.Lock, this);
			}
			else if ((type & GameModel.PropType.Stone) != 0)
			{
				Grid.FrontProps[i] = new StaticPropController(x, y, GameModel.PropType.Stone, this);
			}
			if ((type & GameModel.PropType.Spider) != 0)
			{
				Grid.DynamicProps[i] = new DynamicPropController(x, y, GameModel.PropType.Spider, this);
			}
		}

		/// <summary>
		/// For each effect type, draws random cells until the requested count is placed or twice
		/// that many draws are spent; empty cells and cells that already carry an effect use up a
		/// draw, so fewer effects than requested can land. A count of 3 allows at most 6 draws.
		/// </summary>
		private void RestoreEffects(Dictionary<GameModel.EffectType, int> effectCount)
		{
			foreach (KeyValuePair<GameModel.EffectType, int> effect in effectCount)
			{
				int i = 0;
				int attempts = 0;
				while (i < effect.Value && attempts < effect.Value * 2)
				{
					int x = Rnd.Range(0, Constants.GridWidth);
					int y = Rnd.Range(0, Constants.GridHeight);
					ItemController itemController = Grid[y, x];
					if (itemController == null || itemController.Effect != GameModel.EffectType.None)
					{
						attempts++;
						continue;
					}
					itemController.Effect = effect.Key;
					i++;
					attempts++;
				}
			}
		}

		/// <summary>
		/// Fills cells row by row and redraws an item's group id for as long as Grid.CheckNeighbors
		/// returns true for it.
		/// </summary>
		private void PrepareCells()
		{
			for (int i = 0; i < Constants.GridHeight; i++)
			{
				for (int j = 0; j < Constants.GridWidth; j++)
				{
					if (!Grid.IsHole(j, i))
					{
						ItemController itemController = CreateRandomItem(j, i);
						while (Grid.CheckNeighbors(j, i, itemController.GroupId, checkCell: false))
						{
							itemController.GroupId = groupIds[Rnd.Range(0, groupIds.Count)];
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the selection, its marker and the hint, discards every item while counting its
		/// effects, then regenerates the board with the same effects.
		/// </summary>
		private void HandleNoMoves()
		{
			Selection = Point.Invalid;
			MainModel.Instance.Selection.gameObject.SetActive(false);
			ResetHint();
			DiscardItems();
			GenerateItems(MapEffectCount);
			GC.Collect();
		}

		/// <summary>
		/// Counts effects by type before discarding, so that two BonusVertical items become
		/// {BonusVertical: 2} for RestoreEffects.
		/// </summary>
		private void DiscardItems()
		{
			MapEffectCount.Clear();
			for (int i = 0; i < Grid.Items.Length; i++)
			{
				ItemController itemController = Grid.Items[i];
				if (itemController != null)
				{
					if (itemController.Effect != GameModel.EffectType.None)
					{
						int value;
						if (MapEffectCount.TryGetValue(itemController.Effect, out value))
						{
							MapEffectCount[itemController.Effect] = value + 1;
						}
						else
						{
							MapEffectCount.Add(itemController.Effect, 1);
						}
					}
					itemController.SetState(new ItemDiscardState(itemController));
				}
			}
		}

		/// <summary>
		/// Returns null for a hole; otherwise stores a new item with a random group id in the grid
		/// and returns it.
		/// </summary>
		public ItemController CreateRandomItem(int x, int y)
		{
			if (Grid.IsHole(x, y))
			{
				return null;
			}
			return Grid[x, y] = new ItemController(groupIds[Rnd.Range(0, groupIds.Count)], Grid, this);
		}

		/// <summary>
		/// Items first, then props, then SafeChecks to warn about views not returned to their
		/// pools.
		/// </summary>
		public void Destroy()
		{
			DestroyItems();
			DestroyProps();
			GC.Collect();
			SafeChecks();
		}

		private void DestroyProps()
		{
			// Walks the prop arrays using the length of Grid.Items, so all three must be at least
			// that long.
			for (int i = 0; i < Grid.Items.Length; i++)
			{
				if (Grid.BackProps[i] != null)
				{
					Grid.BackProps[i].Cleanup();
				}
				if (Grid.FrontProps[i] != null)
				{
					Grid.FrontProps[i].Cleanup();
				}
				if (Grid.DynamicProps[i] != null)
				{
					Grid.DynamicProps[i].Cleanup();
				}
			}
		}

		/// <summary>
		/// Items get a cleanup state, then every update-list entry is cleaned up; the next node is
		/// read first because Cleanup unlinks the current one.
		/// </summary>
		private void DestroyItems()
		{
			foreach (ItemController itemController in Grid.Items)
			{
				if (itemController != null)
				{
					itemController.SetState(new ItemCleanupState(itemController));
				}
			}
			LinkedListNode<IUpdateItem> linkedListNode = Grid.UpdateList.First;
			while (linkedListNode != null)
			{
				LinkedListNode<IUpdateItem> next = linkedListNode.Next;
				linkedListNode.Value.Cleanup();
				linkedListNode = next;
			}
		}

		/// <summary>
		/// Acts only when (x, y) is the current selection, and clears the hint as well if it
		/// pointed at that cell.
		/// </summary>
		public void ResetSelection(int x, int y)
		{
			if (Selection.X == x && Selection.Y == y)
			{
				if (movementDetector.Hint == Selection)
				{
					movementDetector.ResetHint();
				}
				Selection = Point.Invalid;
				MainModel.Instance.Selection.gameObject.SetActive(false);
			}
		}

		public void SetSelection(Point p)
		{
			Selection = p;
			if (movementDetector.Hint == Selection)
			{
				movementDetector.ResetHint();
			}
		}

		public void ResetHint()
		{
			movementDetector.ResetHint();
		}

		public void AddScore(Vector3 pos, int count)
		{
			// The position argument is unused; only the destroyed-item count grows.
			DestroyedItems += count;
		}

		/// <summary>
		/// Diagnostics only: logs warnings and changes no state.
		/// </summary>
		private void SafeChecks()
		{
			if (!Grid.IsReady)
			{
				Debug.LogWarning("grid is not ready");
			}
			if (Grid.UpdateList.Count > 0)
			{
				Debug.LogWarning("update list is not empty");
				foreach (IUpdateItem item in Grid.UpdateList)
				{
					if (item is DynamicPropController)
					{
						DynamicPropController.State state = ((DynamicPropController)item).state;
						Debug.LogWarning("item in update list: " + item.GetType() + " in state: " + ((state != null) ? state.GetType() : null));
					}
					else
					{
						Debug.LogWarning("item in update list: " + item.GetType());
					}
				}
			}
			if (MainModel.Instance.ItemPool.Count != Constants.ItemPoolSize)
			{
				Debug.LogWarning("item view pool contains " + MainModel.Instance.ItemPool.Count + " items");
			}
			if (MainModel.Instance.EffectPool.Count != Constants.EffectPoolSize)
			{
				Debug.LogWarning("effect pool contains " + MainModel.Instance.EffectPool.Count + " items");
			}
			if (MainModel.Instance.StaticPropPool.Count != Constants.StaticPropPoolSize)
			{
				Debug.LogWarning("static prop pool contains " + MainModel.Instance.StaticPropPool.Count + " items");
			}
			if (MainModel.Instance.DynamicPropPool.Count != Constants.DynamicPropPoolSize)
			{
				Debug.LogWarning("dynamic prop pool contains " + MainModel.Instance.DynamicPropPool.Count + " items");
			}
		}

		/// <summary>
		/// Snapshots the grid into CurrentGame, files it under this LevelId and writes the
		/// database.
		/// </summary>
		public void SaveGame()
		{
			Player.UpdateCurrentGame(Grid);
			Player.SavedGames[LevelId] = Player.CurrentGame;
			Persistence.SaveDatabase();
		}

		public void SetMatchActionsProgress()
		{
			matchThreeController.ActionsInProgress = true;
		}

		public bool ActionsInProgress
		{
			get
			{
				return matchThreeController.ActionsInProgress;
			}
		}
	}
}
namespace Assets.Scripts.Model
{
	/// <summary>
	/// Marks a field for a custom Unity property drawer; it adds no runtime behaviour.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public sealed class GameFieldDrawerAttribute : PropertyAttribute
	{
	}
}
namespace Assets.Scripts.Model
{
	[Serializable]
	public class GameFieldElement
	{
		[GameFieldDrawer]
		public GameFieldModel Field;
	}
}
namespace Assets.Scripts.Model
{
	/// <summary>
	/// One field layout stored as five per-row bitmasks; an 8-bit byte holds exactly one row of
	/// GridWidth columns. Equality and hashing compare array contents through ArrayHelper rather
	/// than array references.
	/// </summary>
	[Serializable]
	public class GameFieldModel
	{
		public byte[] BlockedCells;

		public byte[] LockCells;

		public byte[] SkullCells;

		public byte[] SpiderCells;

		public byte[] HoleCells;

		/// <summary>
		/// Assumes other is non-null; the public overload checks null, reference identity and exact
		/// type before calling it.
		/// </summary>
		private bool Equals(GameFieldModel other)
		{
			return ArrayHelper.Equals(BlockedCells, other.BlockedCells) && ArrayHelper.Equals(LockCells, other.LockCells) && ArrayHelper.Equals(SkullCells, other.SkullCells) && ArrayHelper.Equals(SpiderCells, other.SpiderCells) && ArrayHelper.Equals(HoleCells, other.HoleCells);
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			if (object.ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != GetType())
			{
				return false;
			}
			return Equals((GameFieldModel)obj);
		}

		public override int GetHashCode()
		{
			// Chains the hash through all five arrays in a fixed order, matching the order Equals
			// compares them in.
			int hash = ArrayHelper.HashCode(0, BlockedCells);
			hash = ArrayHelper.HashCode(hash, LockCells);
			hash = ArrayHelper.HashCode(hash, SkullCells);
			hash = ArrayHelper.HashCode(hash, SpiderCells);
			return ArrayHelper.HashCode(hash, HoleCells);
		}

		public static bool operator ==(GameFieldModel left, GameFieldModel right)
		{
			// object.Equals handles null on either side before calling the override, so two nulls
			// compare equal.
			return object.Equals(left, right);
		}

		public static bool operator !=(GameFieldModel left, GameFieldModel right)
		{
			return !object.Equals(left, right);
		}
	}
}
namespace Assets.Scripts.Model
{
	/// <summary>
	/// Level data set up in the scene; GameContext treats a SwapLimit of zero or less as unlimited
	/// and builds one prop layout per Fields entry.
	/// </summary>
	public class GameLevelModel : MonoBehaviour
	{
		public string LevelId;

		public int LevelNumber;

		public int SwapLimit;

		public int BestSwapLimit;

		public GameFieldElement[] Fields;
	}
}
namespace Assets.Scripts.Model
{
	public class GameMapModel : MonoBehaviour
	{
		public GameLevelModel[] Levels;

		public int Count
		{
			get
			{
				// Throws if Levels was never assigned.
				return Levels.Length;
			}
		}
	}
}
