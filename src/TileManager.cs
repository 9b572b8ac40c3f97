/*
 * Builds and tears down a level's tile grid. Start finds four tile SpriteBuilder containers and
 * one decoration container, and loads six theme materials for each tile mask. After that, Init
 * loads the background, CreateMatrix allocates the grid, CreateTile fills cells, and
 * MakeDecoration adds interior and border decorations. Build hands each tile and decoration to the
 * builder for its kind and joins them with the current theme's material. Reset disjoins the
 * builders and destroys their children. CreateTile, MakeDecoration and Build use the arrays that
 * CreateMatrix allocates, so CreateMatrix must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileManager : MonoBehaviour {

	const string TILE_CATALOG = "Prefabs/Tiles/";
	const string DECOR_CATALOG = "Prefabs/Decors/";
	const string BACKGROUND_CATALOG = "Textures/Background/";
	const string MATERIAL1_CATALOG = "Atlases/Mask1_Data/";
	const string MATERIAL2_CATALOG = "Atlases/Mask2_Data/";
	const string MATERIAL3_CATALOG = "Atlases/Mask3_Data/";
	const string MATERIAL4_CATALOG = "Atlases/Mask4_Data/";

	const float COLOR_MAX = 256.0f;

	/// <summary>
	/// These set the background texture grid that TileBehaviour.SetTextureImage slices into UV
	/// cells.
	/// </summary>
	public const int TEXTURE_AREA_X = 4;
	public const int TEXTURE_AREA_Y = 4;

	/// <summary>
	/// This is subtracted from a TileId to index TILE_NAMES, DECOR_NAMES and tileBuilders.
	/// </summary>
	const int TILEID_OFFSET = 10;
	/// <summary>
	/// This inset keeps border decorations slightly inside the tile edge.
	/// </summary>
	const float OFFSET = 0.02f;

	/// <summary>
	/// The order must follow TileId: index 0 is SQUARE, through index 3, CIRCLE_IN.
	/// </summary>
	string[] TILE_NAMES = new string[]{"Tile11", "Tile22", "Tile33", "Tile44"};
	string[] DECOR_NAMES = new string[] { "Decor1", "Decor2", "Decor3", "Decor4" };
	/// <summary>
	/// There are six entries, one per theme, indexed by CurrTheme - 1 in Build.
	/// </summary>
	string[] MATERIAL_NAMES = new string[] { 
		"atlas0_material", "atlas1_material", "atlas2_material", "atlas3_material", 
		"atlas4_material", "atlas5_material" 
	};

	/// <summary>
	/// This is also indexed by CurrTheme - 1. The first two themes are tinted and the rest stay
	/// white.
	/// </summary>
	Color[] DECOR_COLORS = new Color[] {
		new Color(254/COLOR_MAX, 252/COLOR_MAX, 113/COLOR_MAX),
		new Color(254/COLOR_MAX, 220/COLOR_MAX, 156/COLOR_MAX),
		new Color(1f, 1f, 1f),
		new Color(1f, 1f, 1f),
		new Color(1f, 1f, 1f),
		new Color(1f, 1f, 1f)
	};

	static string[] BACKGROUND_NAMES = new string[] { "pattern1a_256x256", "pattern2a_256x256", "pattern3a_256x256", "pattern4a_256x256", 
		"pattern5a_256x256", "pattern6a_256x256" };

	// ---------------------------------------------------------------------------------------------------------

	Texture textureBg;

	/// <summary>
	/// There is one array per tile shape, each holding that mask's six theme materials.
	/// </summary>
	Material[] materials1;
	Material[] materials2;
	Material[] materials3;
	Material[] materials4;

	/// <summary>
	/// The index matches TileId - TILEID_OFFSET.
	/// </summary>
	SpriteBuilder[] tileBuilders;
	SpriteBuilder decorBuilder;

	TileBehaviour[,] tiles;
	/// <summary>
	/// Interior and border decorations are collected here until Build passes them to decorBuilder.
	/// </summary>
	List<GameObject> decorations;

	/// <summary>
	/// This is true exactly where tiles holds a tile, because CreateMatrix and CreateTile set both
	/// together.
	/// </summary>
	public bool[,] containsTile;

	int iMax;
	int jMax;
	Vector3 start;

	float tileWidth;
	float tileHeight;

	// Use this for initialization
	void Start () {

		// These containers are found by name, so they must exist in the scene when Start runs.
		this.tileBuilders = new SpriteBuilder[4];
		this.tileBuilders[0] = GameObject.Find("ContainerTile1").GetComponent<SpriteBuilder>();
		this.tileBuilders[1] = GameObject.Find("ContainerTile2").GetComponent<SpriteBuilder>();
		this.tileBuilders[2] = GameObject.Find("ContainerTile3").GetComponent<SpriteBuilder>();
		this.tileBuilders[3] = GameObject.Find("ContainerTile4").GetComponent<SpriteBuilder>();

		this.decorBuilder = GameObject.Find("ContainerDecors").GetComponent<SpriteBuilder>();

		this.materials1 = LoadMaterials(MATERIAL1_CATALOG, MATERIAL_NAMES);
		this.materials2 = LoadMaterials(MATERIAL2_CATALOG, MATERIAL_NAMES);
		this.materials3 = LoadMaterials(MATERIAL3_CATALOG, MATERIAL_NAMES);
		this.materials4 = LoadMaterials(MATERIAL4_CATALOG, MATERIAL_NAMES);


	}

	// Update is called once per frame
	void Update () {

	}

	private Material[] LoadMaterials(string catalog, string[] names){
		Material[] materials = new Material[names.Length];

		for (int i = 0; i < names.Length; ++i){
			// Resources.Load returns null for a missing asset, and the as cast keeps that null in
			// the array.
			materials[i] = Resources.Load(catalog + names[i]) as Material;
		}

		return materials;
	}

	/// <summary>
	/// Every tile is a fixed 1×1 unit, and CreateMatrix copies this size into tileWidth and
	/// tileHeight.
	/// </summary>
	public Vector3 GetTileSize(){
		return new Vector3(1, 1, 0);
	}

	public float GetTileWidth(){
		return tileWidth;
	}

	public float GetTileHeight(){
		return tileHeight;
	}
	
	/// <summary>
	/// For example, an 8×6 grid of 1-unit tiles gives (8, 6).
	/// </summary>
	public Vector2 GetStageSize(){
		float width = iMax * tileWidth;
		float height = jMax * tileHeight;
		
		return new Vector2(width, height);
	}
	
	public int WidthInTiles{
		get{ return this.iMax; }
	}
	
	public int HeightInTiles{
		get{ return this.jMax; }
	}

	public void Init(){
		int currBg = 1;

		// currBg is fixed, so the same background entry is loaded every time.
		this.textureBg = Resources.Load(BACKGROUND_CATALOG + BACKGROUND_NAMES[currBg], typeof(Texture)) as Texture;
	}
	
	/// <summary>
	/// leftUpper is the world position of cell (0,0). Cells extend right as i grows and down as j
	/// grows.
	/// </summary>
	public void CreateMatrix(Vector3 leftUpper, int iMax, int jMax){
		this.start = leftUpper;
		this.iMax = iMax;
		this.jMax = jMax;
		
		// Create tile matrix
		this.tiles = new TileBehaviour[iMax, jMax];
		this.decorations = new List<GameObject>();								// Decorations outside the tiles
		this.containsTile = new bool[iMax,jMax];								
				
		// Initialize matrix
		for (int i = 0; i < tiles.GetLength(0); i++){
			for (int j = 0; j < tiles.GetLength(1); j++){
				this.tiles[i, j] = null;
				this.containsTile[i,j] = false;										// Sem tile
			}
		}

		// CreateTile reads tileWidth and tileHeight, so they are only valid after this call.
		Vector3 tileSize = this.GetTileSize();

		this.tileWidth = tileSize.x;
		this.tileHeight = tileSize.y;

		Debug.Log("Tile Size: " + tileSize);
	}
	
	public void ClearMatrix(){

		Debug.Log("Clear matrix");

		DestroyContainer(this.tileBuilders[0]);
		DestroyContainer(this.tileBuilders[1]);
		DestroyContainer(this.tileBuilders[2]);
		DestroyContainer(this.tileBuilders[3]);
		DestroyContainer(this.decorBuilder);
	}

	private void DestroyContainer(SpriteBuilder builder){
		Transform tContainer = builder.gameObject.transform;
		// count is read once before the loop, and each pass removes the first child from the
		// builder and destroys it.
		int count = tContainer.GetChildCount();
		
		// Remove current childs from stage
		for (int i = 0; i < count; i++){
			Transform tChild = tContainer.GetChild(0);
			GameObject objChild = tChild.gameObject;
			
			builder.RemoveObject(objChild);
			Destroy(objChild);
			Debug.Log("Delete objChild=" + objChild.name);
		}
	}

	public void Build(){
		Debug.Log("Build tiles");
		
		// Add all children to their respective container
		DecomposeChildren();

		// CurrTheme is 1-based, so theme 1 selects material index 0. Run MakeDecoration before
		// Build, or decorations will be missing from the join.
		int currTheme = (int)WorldManager.Instance.CurrTheme - 1;

		// Join all meshes to the stage
		this.tileBuilders[0].Join(this.materials1[currTheme]);
		this.tileBuilders[1].Join(this.materials2[currTheme]);
		this.tileBuilders[2].Join(this.materials3[currTheme]);
		this.tileBuilders[3].Join(this.materials4[currTheme]);

		this.decorBuilder.Join(-0.2f);
	}

	public void Reset(){
		Debug.Log("Reset tiles");

		// Disjoin all meshes from current atlas. The atlas itself remains.
		this.tileBuilders[0].Disjoin();
		this.tileBuilders[1].Disjoin();
		this.tileBuilders[2].Disjoin();
		this.tileBuilders[3].Disjoin();
		this.decorBuilder.Disjoin();

		// Clear tile matrix
		ClearMatrix();
	}
	
	private void DecomposeChildren(){
		for (int i = 0; i < tiles.GetLength(0); i++){
			for(int j = 0; j < tiles.GetLength(1); j++){
				TileBehaviour tile = tiles[i, j];

				if (tile != null){
					// For example, CIRCLE_OUT (12) goes to tileBuilders[2].
					tileBuilders[(int)tile.Id - TILEID_OFFSET].AddObject(tile.gameObject);
				}
			}
		}
		
		foreach (GameObject decoration in this.decorations){
			decorBuilder.AddObject(decoration);
		}
	}

	/// <summary>
	/// id must be from 10 to 13, and rotId is converted to degrees by GetRotation.
	/// </summary>
	public void CreateTile(int id, int rotId, int i, int j){
		Vector3 pos = GetTilePosition(i, j, tileWidth, tileHeight, this.start);
		int rot = GetRotation(rotId);
		
		CreateTile((TileId)id, pos, rot, i, j);
	}

	/// <summary>
	/// The order matters: Rotation's setter checks Id, and SetTextureImage uses both. The cell (i,
	/// j) also selects the background texture cell.
	/// </summary>
	public void CreateTile(TileId tid, Vector3 pos, int rot, int i, int j){
		GameObject goTile = (GameObject)Instantiate(Resources.Load(GetTilePath(tid)), pos, Quaternion.identity);				// Instancia a tile
		TileBehaviour tile = goTile.GetComponent<TileBehaviour>();

		this.tiles[i, j] = tile;
		this.containsTile[i, j] = true;										// Usa uma tile

		tile.transform.position = pos;										// Posiciona no mesmo lugar do tileContainer
		
		tile.Id = tid;
		tile.Rotation = rot;

		tile.SetTextureImage(textureBg, i, j);
	}

	private void CreateDecoration(TileBehaviour tile, TileId tid, TileSide side){
		GameObject goDecoration = (GameObject)Instantiate(Resources.Load(GetDecorPath(tid)));		// Instancia a decoração da tile
		
		int currTheme = (int)WorldManager.Instance.CurrTheme - 1;

		tk2dSprite spriteDecor = goDecoration.GetComponent<tk2dSprite>();
		// With theme 1, this is DECOR_COLORS[0].
		spriteDecor.color = this.DECOR_COLORS[currTheme];
		
		Decorate(tile, goDecoration, side);
	}

	private TileBehaviour GetTile(int i, int j){

		return IsInMatrix(i, j) ? this.tiles[i, j] : null;
	}

	private bool IsInMatrix(int i, int j){
		return (i >= 0 && i <= this.iMax - 1 && j >= 0 && j <= this.jMax - 1);
	}
	
	/// <summary>
	/// j - 1 is UP because rows move down as j grows. A neighbour outside the grid gives no border,
	/// and an empty in-grid cell returns null, which allows a border.
	/// </summary>
	public void MakeDecoration(){
		Debug.Log("Make Decoration");

		for (int i = 0; i < tiles.GetLength(0); i++){
			for (int j = 0; j < tiles.GetLength(1); j++){
				TileBehaviour tile = GetTile(i, j);
				TileBehaviour neighbour = null;

				if (tile == null){
					continue;
				}

				if (tile.Id != TileId.SQUARE){
					CreateDecoration(tile, tile.Id, TileSide.AUTO);
				}

				// Non square tiles may also have square borders
				neighbour = GetTile(i, j - 1);
				if (IsInMatrix(i, j - 1) && tile.CanHaveBorder(neighbour, TileSide.UP)){
					CreateDecoration(tile, TileId.SQUARE, TileSide.UP);
				}

				// Non square tiles may also have square borders
				neighbour = GetTile(i + 1, j);
				if (IsInMatrix(i + 1, j) && tile.CanHaveBorder(neighbour, TileSide.RIGHT)){
					CreateDecoration(tile, TileId.SQUARE, TileSide.RIGHT);
				}

				// Non square tiles may also have square borders
				neighbour = GetTile(i, j + 1);
				if (IsInMatrix(i, j + 1) && tile.CanHaveBorder(neighbour, TileSide.DOWN)){
					CreateDecoration(tile, TileId.SQUARE, TileSide.DOWN);
				}

				// Non square tiles may also have square borders
				neighbour = GetTile(i - 1, j);
				if (IsInMatrix(i - 1, j) && tile.CanHaveBorder(neighbour, TileSide.LEFT)){
					CreateDecoration(tile, TileId.SQUARE, TileSide.LEFT);
				}
			}
		}
	}
	
	public void Decorate(TileBehaviour tile, GameObject goDecoration, TileSide side){
		
		if (side == TileSide.AUTO){
			DecorateInside(tile, goDecoration);
		}
		else{
			DecorateOutside(tile, goDecoration, side);
		}
	}
	
	private void DecorateInside(TileBehaviour tile, GameObject goDecoration){
		
		this.decorations.Add(goDecoration);							// Add decoration object to stage
		
		Transform tDecoration = goDecoration.transform;			// Recupera a decoração instanciada
		
		tDecoration.position = tile.transform.position; 		// Alinha vizinho com o container
		// The interior decoration turns with the tile's own rotation.
		tDecoration.Rotate(0, 0, tile.Rotation % 360);	
	}
	
	private void DecorateOutside(TileBehaviour tile, GameObject goDecoration, TileSide side){
		
		this.decorations.Add(goDecoration);							// Add decoration object to stage
		
		Transform tDecoration = goDecoration.transform;			// Recupera a decoração instanciada
		
		tDecoration.position = tile.transform.position; 		// Alinha vizinho com o container
		// The decoration is turned by the side's quarter-turns, for example LEFT gives 270, before
		// Align shifts it outward.
		tDecoration.Rotate(0, 0, (int)side * 90);	
		
		Align(tDecoration, tile.GetSize(), side);				// Alinha bitmap do vizinho
	}
	
	private void Align(Transform tDecoration, Vector3 tileSize, TileSide side){
		
		// For a 1-unit tile, the shift is 0.5 - 0.02 = 0.48 toward the chosen side.
		float halfWidth = (tileSize.x / 2) - OFFSET;
		float halfHeight = (tileSize.y / 2) - OFFSET;
		
		switch (side){
		case TileSide.UP: 		tDecoration.position += new Vector3(0, halfHeight,  0);	break;
		case TileSide.RIGHT: 	tDecoration.position += new Vector3(halfWidth, 0, 0);	break;
		case TileSide.DOWN: 	tDecoration.position += new Vector3(0, -halfHeight, 0);	break;
		case TileSide.LEFT: 	tDecoration.position += new Vector3(-halfWidth, 0, 0); 	break;
		}
	}
	
	private void AddChild(GameObject child){
		child.transform.parent = this.transform;		
	}
	
	private int GetRotation(int rotId){								// Tile Manager id matrix
		int COUNT = 4;
		int STEP = 90;
		
		// For example, rotId 0 gives 0, 1 gives 270, 2 gives 180 and 3 gives 90.
		return ((COUNT - rotId) % COUNT) * STEP;						// Rotação anti-horária
	}
		
	private Vector3 GetRelativeTilePosition(int i, int j, float tileWidth, float tileHeight){ 
		// j is negated so higher rows sit lower on screen. For example, cell (2,3) with 1-unit
		// tiles gives (2, -3, 0).
		return new Vector3(i * tileWidth, -j * tileHeight, 0);					 // Tile Manager coordinates
	}
	
	private Vector3 GetTilePosition(int i, int j, float tileWidth, float tileHeight, Vector3 stage){
		Vector3 tilePos = GetRelativeTilePosition(i, j, tileWidth, tileHeight);		// Tile manager coordinates
		
		return stage + tilePos;
	}	
	
	private string GetTilePath(TileId tid){
		// For example, TRIANGLE (11) gives index 1, which is "Prefabs/Tiles/Tile22".
		tid = tid - TILEID_OFFSET;
		
		return TILE_CATALOG + TILE_NAMES[(int)tid];
	}
	
	private string GetDecorPath(TileId tid){
		tid = tid - TILEID_OFFSET;
		
		return DECOR_CATALOG + DECOR_NAMES[(int)tid];
	}

}
