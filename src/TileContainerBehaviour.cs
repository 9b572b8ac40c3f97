using UnityEngine;

/// <summary>
/// Places decorations as children of this container, around the child named "Tile".
/// </summary>
public class TileContainerBehaviour : MonoBehaviour {
	
	const float OFFSET = 0.02f;
	
	GameObject goTile;
	GameObject goDecoration;
	
	TileBehaviour tile;
	
	void Awake(){
		// Awake needs a child named "Tile" with a TileBehaviour; without it Find returns null and
		// the next line throws.
		Transform tTile = this.transform.Find("Tile");									// Associa a tile do conteiner
		
		goTile = tTile.gameObject;
		tile = tTile.GetComponent<TileBehaviour>();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public TileBehaviour GetTile(){
		return this.tile;
	}
	
	public void Decorate(GameObject goDecoration, TileSide side){
		
		this.goDecoration = goDecoration;
		
		// AUTO means an inner decoration that turns with the tile, while the four real sides get
		// an edge strip.
		if (side == TileSide.AUTO){
			DecorateInside(goDecoration);
		}
		else{
			DecorateOutside(goDecoration,side);
		}
		
	}
	
	private void DecorateInside(GameObject goDecoration){
		
		AddChild(goDecoration);						// Adiciona o vizinho dentro do container
		
		Transform tDecoration = goDecoration.transform;			// Recupera a decoração instanciada
		
		tDecoration.position = this.transform.position; 		// Alinha vizinho com o container
		tDecoration.Rotate(0, 0, this.tile.Rotation % 360);	
	}
	
	private void DecorateOutside(GameObject goDecoration, TileSide side){
		AddChild(goDecoration);						// Adiciona o vizinho dentro do container
		
		Transform tDecoration = goDecoration.transform;			// Recupera a decoração instanciada
		
		tDecoration.position = this.transform.position; 		// Alinha vizinho com o container
		// The strip art faces UP, so it is turned 90 degrees for each side step.
		tDecoration.Rotate(0, 0, (int)side * 90);	
		
		Align(tDecoration, tile.GetSize(), side);				// Alinha bitmap do vizinho
	}	
	
	/// <summary>
	/// The strip goes to the middle of the edge, pulled in by OFFSET so it overlaps the tile
	/// instead of leaving a gap.
	/// </summary>
	private void Align(Transform tDecoration, Vector3 tileSize, TileSide side){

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

}
