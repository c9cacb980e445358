using System;
using UnityEngine;
using System.Collections.Generic;

/* Animates alphas of field tiles/icons in order to apply animations for gradient of tutorial-tile backgrounds. */
public class TileAnimator : Animable {
	
	private float clock = 0f;
	
	public LevelGridScript animatingField;
	public List<TileGroup> tileGroups;

	public override float animableProperty {
		get {
			return clock;
		}
		set {
			clock = value;
			updateAlphas();
		}
	}
	
	/* Updates alphas of field tiles/icons */
	private void updateAlphas() {
		foreach (TileGroup tileGroup in tileGroups) {
			if (tileGroup.shouldAnimate(currentTime)) {
				foreach (var tilePoint in tileGroup.tileCoords) {
					// The field cell must be a TutorialTile, or the cast throws.
					getMeshAlpha((TutorialTile)animatingField[tilePoint.i, tilePoint.j], tilePoint.target).alpha = clock;
				}
			}
		}
	}
	
	private MeshAlpha getMeshAlpha(TutorialTile tile, Coord.AnimatingTarget target) {
		// The target picks the tile itself or one of its child icons; each must carry a MeshAlpha.
		switch (target) {
		case Coord.AnimatingTarget.tile:
			return tile.GetComponent<MeshAlpha>();
		case Coord.AnimatingTarget.gameIcon:
			return tile.tileImage.GetComponent<MeshAlpha>();
		case Coord.AnimatingTarget.overlayIcon:
			return tile.overlayImage.GetComponent<MeshAlpha>();
		default:
			throw new InvalidOperationException();
		}
	}

	/* Class to mark tiles/icons for field needed an animation */
	[Serializable]
	public class Coord {
		public int i;
		public int j;
		public AnimatingTarget target;
		
		public Coord(int i, int j) {
			this.i = i;
			this.j = j;
		}
		
		public enum AnimatingTarget {
			tile, gameIcon, overlayIcon
		}
	}
	
	/* Class to mark tiles/icons and the period of time needed an animation */
	[Serializable]
	public class TileGroup {
		public Coord[] tileCoords;
		public float startTime;
		public float endTime = 1f;
		public float loopThreshold = 1f;
		
		public TileGroup(Coord[] tileCoords, float startTime, float endTime) {
			this.tileCoords = tileCoords;
			this.startTime = startTime;
			this.endTime = endTime;
		}
		
		/// <summary>
		/// Time wraps by loopThreshold and both bounds are exclusive. For a threshold of 1, time
		/// 1.25 becomes 0.25.
		/// </summary>
		public bool shouldAnimate(float time) {
			time %= loopThreshold;
			return startTime < time && time < endTime;
		}
	}
}
