/*
 * Represents one placed tile. Its shape id picks a table of which sides carry a border at each
 * quarter-turn, and its rotation picks the row of that table and a mirror scale. SetTextureImage
 * then maps one cell of a TileManager.TEXTURE_AREA_X × TEXTURE_AREA_Y background grid onto the
 * tile mesh. Id must be set before Rotation, because the Rotation setter reads Id, and both must
 * be set before SetTextureImage, which uses the stored rotation and scale.
 */
using UnityEngine;

/// <summary>
/// Sides are numbered clockwise from UP, and GetOppositeSide relies on the values 0 to 3. AUTO
/// marks a decoration placed inside the tile instead of on an edge.
/// </summary>
public enum TileSide{ 
	UP = 0,
	RIGHT = 1,
	DOWN = 2,
	LEFT = 3,
	AUTO = -1	// Inside
};

/// <summary>
/// TileManager subtracts TILEID_OFFSET from these values to index its prefab, decoration and
/// builder arrays, so SQUARE maps to index 0 and CIRCLE_IN to index 3.
/// </summary>
public enum TileId{
	SQUARE = 10,
	TRIANGLE = 11,
	CIRCLE_OUT = 12,
	CIRCLE_IN = 13
};

public class TileBehaviour : MonoBehaviour {

	const int WIDTH = 128; // milímetros
	const int HEIGHT = 128; // milímetros
	const float THICKNESS = 2.0f; // milímetros

	/// <summary>
	/// Rows are indexed by rotation / 90 and columns by TileSide, and true marks a border side. For
	/// a square, every side is a border at every rotation.
	/// </summary>
	private static bool[][] TILE1_SIDES = new bool[][]{
				new bool[]{true, true, true, true},
				new bool[]{true, true, true, true},
				new bool[]{true, true, true, true},
				new bool[]{true, true, true, true}
	};
	
	/// <summary>
	/// At rotation 0 only RIGHT and DOWN are borders, and each following row moves that pair one
	/// side clockwise.
	/// </summary>
	private static bool[][] TILE2_SIDES = new bool[][]{
				new bool[]{false, true, true, false},
				new bool[]{false, false, true, true},
				new bool[]{true, false, false, true},
				new bool[]{true, true, false, false}
	};
	
	private static bool[][] TILE3_SIDES = new bool[][]{
				new bool[]{false, true, true, false},
				new bool[]{false, false, true, true},
				new bool[]{true, false, false, true},
				new bool[]{true, true, false, false}
	};
	
	private static bool[][] TILE4_SIDES = new bool[][]{
				new bool[]{false, true, true, false},
				new bool[]{false, false, true, true},
				new bool[]{true, false, false, true},
				new bool[]{true, true, false, false}
	};

	Mesh mesh;

	tk2dSprite spriteTile;	

	TileId id;
	int rot;
	/// <summary>
	/// Holds the mirror factors from Rotate, which SetTextureImage multiplies into the sprite
	/// scale.
	/// </summary>
	Vector3 scale = new Vector3();
	
	/// <summary>
	/// Only the Id setter assigns this table, and an Id outside the four cases leaves it unchanged.
	/// </summary>
	bool[][] tileSides;
	
	void Awake(){
		this.spriteTile = this.GetComponent<tk2dSprite>();
		// This is the base scale, which SetTextureImage later multiplies component-wise by the
		// mirror vector.
		spriteTile.scale = new Vector3(1.25f, 1.25f, 1f);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public TileId Id{
		get{ return id; }
		set{ 
			id = value;
		
			switch (id){
				case TileId.SQUARE: this.tileSides = TILE1_SIDES;break;
				case TileId.TRIANGLE: this.tileSides = TILE2_SIDES;break;
				case TileId.CIRCLE_OUT: this.tileSides = TILE3_SIDES;break;
				case TileId.CIRCLE_IN: this.tileSides = TILE4_SIDES;break;
			}
		}
	}
	
	public int Rotation{
		get{ return this.rot; }
		set{ 
			this.rot = value;
			
			// A square always gets the unmirrored scale, but rot is still stored and used for the
			// side lookup and the UV order.
			if (Id == TileId.SQUARE){
				this.scale = Rotate(0);
			}
			else{
				this.scale = Rotate(rot);	
			}
		}
	}

	
	public Vector3 GetSize(){
		// Widht and Height in Unity Units
		return renderer.bounds.size; 
	}
	
	/// <summary>
	/// rot / 90 picks the row, so rot must be 0, 90, 180 or 270. For example, 180 reads row 2.
	/// </summary>
	private bool IsBorderSide(TileSide side){
		return this.tileSides[this.rot / 90][(int)side];
	}
	
	/// <summary>
	/// A border is drawn only when this side is a border and the neighbour cell is empty or its
	/// facing side is not a border. When two facing sides are both borders, neither tile gets a
	/// border there.
	/// </summary>
	public bool CanHaveBorder(TileBehaviour neighbour, TileSide side){
		return this.IsBorderSide(side) && (neighbour == null || !neighbour.IsBorderSide(GetOppositeSide(side)));
	}
	
	/// <summary>
	/// ix and iy wrap by modulo into the grid, and the row is flipped. With a 4×4 grid, ix=5, iy=0
	/// gives ux=0.25, uy=0.75, so row 0 takes the top cell.
	/// </summary>
	public void SetTextureImage(Texture texture, int ix, int iy){
		float dx = 1f / TileManager.TEXTURE_AREA_X;
		float dy = 1f / TileManager.TEXTURE_AREA_Y;
		
		float ux = (ix % TileManager.TEXTURE_AREA_X) * dx;
		float uy = ((TileManager.TEXTURE_AREA_Y - iy % TileManager.TEXTURE_AREA_Y) - 1) * dy;

		spriteTile.scale = Vector3.Scale(spriteTile.scale, scale);

		this.mesh = this.GetComponent<MeshFilter>().sharedMesh;

		Vector2[] uv = new Vector2[]{							
									new Vector2(ux, uy),
									new Vector2(ux + dx, uy),
									new Vector2(ux, uy + dy),
									new Vector2(ux + dx, uy + dy)
		};

		// The four corner UVs are reordered to match the mirror axes from Rotate: 90 swaps u, 180
		// swaps u and v, and 270 swaps v. Any other rot keeps the default order.
		switch (rot){
		case 90: 	uv = new Vector2[]{
									new Vector2(ux + dx, uy),
									new Vector2(ux, uy),
									new Vector2(ux + dx, uy + dy),
									new Vector2(ux, uy + dy)
			};
			break;
		case 180:	uv = new Vector2[]{
									new Vector2(ux + dx, uy + dy),
									new Vector2(ux, uy + dy),
									new Vector2(ux + dx, uy),
									new Vector2(ux, uy)
			};
			break;
		case 270: 	uv = new Vector2[]{
									new Vector2(ux, uy + dy),
									new Vector2(ux + dx, uy + dy),
									new Vector2(ux, uy),
									new Vector2(ux + dx, uy)
			};
			break;
		}

		// A square writes the primary UV channel, and every other shape writes the second channel,
		// uv1.
		if (Id == TileId.SQUARE){
			this.mesh.uv = uv;
		}
		else{
			this.mesh.uv1 = uv;
		}

		this.renderer.material.SetTexture("_MainTex", texture);
	}
	
	/// <summary>
	/// Any angle other than 90, 180 or 270 falls to the identity scale.
	/// </summary>
	private Vector3 Rotate(int rot){
		switch (rot){
		case 90: return new Vector3(-1, 1, 1);
		case 180: return new Vector3(-1, -1, 1);
		case 270: return new Vector3(1, -1, 1);
		default: return new Vector3(1, 1, 1);
		}
	}
	
	/// <summary>
	/// For example, LEFT (3) gives 5 % 4 = 1, which is RIGHT.
	/// </summary>
	private TileSide GetOppositeSide(TileSide side){
		int os = ((int)side + 2) % 4;
		return (TileSide) os;
	}
}
