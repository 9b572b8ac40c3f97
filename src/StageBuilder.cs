/*
 * Gathers objects under this transform and merges their tk2d sprites into one static sprite batch.
 * AddObject parents an object here, and Build merges the sprites and then resets the scale. The
 * batcher is fetched in Start, so Build must run after Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageBuilder : MonoBehaviour {
	
	tk2dStaticSpriteBatcher spriteBatcher;

	void Start () {
		spriteBatcher = GetComponent<tk2dStaticSpriteBatcher>();
	}

	void Update () {
	}

	public void AddObject(GameObject go) {
		go.transform.parent = transform;
	}

	public void Build() {
		BuildSprite();
		FixSprite();
	}

	void BuildSprite() {
		tk2dStaticSpriteBatcher groupBatcher = spriteBatcher;

		// The batch is built only once; a batcher that already holds sprites is left untouched.
		if (groupBatcher.batchedSprites == null || 
		    groupBatcher.batchedSprites.Length == 0) {

			List<tk2dSprite> sprites = new List<tk2dSprite>();
			tk2dSpriteCollectionData scd = null;
			
			for (int i = 0; i < groupBatcher.transform.childCount; ++i) {
				Transform _t = groupBatcher.transform.GetChild(i);
				tk2dSprite _s = _t.GetComponent<tk2dSprite>();
				if (_s) {
					if (scd == null) {
						scd = _s.collection;
					}
					
					// A sprite from a second collection, or a multi-atlas collection, aborts the
					// whole build before any sprite is destroyed.
					if (scd != _s.collection) {
						return;
					}
					
					if (scd.allowMultipleAtlases) {
						return;
					}
					
					sprites.Add(_s);
				}
			}

			// Sorted by descending local z, so sprites with larger z come first in the batch.
			sprites.Sort((tk2dSprite a, tk2dSprite b) => { return b.transform.localPosition.z.CompareTo(a.transform.localPosition.z); });

			groupBatcher.spriteCollection = scd;
			groupBatcher.batchedSprites = new tk2dBatchedSprite[sprites.Count];
			
			int bsIndex = 0;
			
			foreach (tk2dSprite _s in sprites) {
				tk2dBatchedSprite _bs = new tk2dBatchedSprite();
				
				_bs.name = _s.gameObject.name;
				_bs.color = _s.color;
				_bs.localScale = _s.scale;
				_bs.position = _s.transform.localPosition;
				_bs.rotation = _s.transform.localRotation;
				_bs.spriteId = _s.spriteId;
				_bs.alwaysPixelPerfect = _s.pixelPerfect;
				
				Mesh mesh = _s.gameObject.GetComponent<MeshFilter>().sharedMesh;
				
				_bs.uvs = mesh.uv;
				if (mesh.uv1.Length > 0) {
					_bs.uvs1 = mesh.uv1;
				}
				
				groupBatcher.batchedSprites[bsIndex++] = _bs;
				
				// Each source sprite object is removed as soon as its data is copied, leaving only
				// the batched copy.
				DestroyImmediate(_s.gameObject);
			}
			
			groupBatcher.Build();
		}
	}

	void FixSprite() {
		transform.localScale = new Vector3(1f, 1f, 1f);
	}
}
