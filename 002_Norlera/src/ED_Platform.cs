/*
 * Rebuilds a platform's child tiles and box collider from its inspector settings. UpdatePlatform
 * clamps the size and destroys every child. It then instantiates an optional floor row and a Width
 * by Height grid of ED_BuildHelper tile prefabs, picking variants through the Get helpers. Finally
 * it sizes or removes the collider and renames the object.
 */
using System;
using UnityEngine;

public class ED_Platform : MonoBehaviour {
	
	public enum Floor{
		None,
		Rock,
		Iron,
		Wood		
	}
	
	public enum TileSize{
		Full,
		Half,
		Bridge
		
	}
	
	public enum FullTile {
		Mud,
		Rock, 
		Iron
	}
	
	public enum HalfTile {
		Mud,
		Rock, 
		Iron,
		Wood
	}
	
	public enum BridgeTile {
		Iron,
		Wood
	}
	
	public Floor FloorType = Floor.None;
	public TileSize TileSizeType = TileSize.Full;
	
	[HideInInspector]
	public FullTile FullTileType = FullTile.Mud;
	[HideInInspector]
	public HalfTile HalfTileType=HalfTile.Mud;
	[HideInInspector]
	public BridgeTile BridgeTileType=BridgeTile.Iron;
	
	public bool HasCollider=true;
	public int Width=1;
	public int Height=1;
	

	
	public void UpdatePlatform () {
		Width = Mathf.Max(Width,1);
		// Only full tiles stack. Half and bridge platforms are forced to one row, and half tiles
		// sit 0.5 lower.
		if (TileSizeType != ED_Platform.TileSize.Full){
			Height = 1;
		} else {
			Height = Mathf.Max(Height, 1);			
		}
		float heightOffset = 0.0f;
		if (TileSizeType == TileSize.Half){
			heightOffset = 0.5f;
		}
		


		
		//destroy child tiles
		while ( transform.childCount > 0){
			DestroyImmediate(transform.GetChild (transform.childCount-1).gameObject);
		}
		
		//create floor tiles 
		if (FloorType != Floor.None){
			for (int i = 0; i < Width; i++){
				ED_BuildHelper.FloorTile tileEnum = GetFloorTile();
				GameObject newTilePrefab = (GameObject)Instantiate(ED_BuildHelper.Instance.GetTile(tileEnum));
				// Drops the 7-character "(Clone)" suffix that Instantiate adds and appends the
				// column index as two digits, such as _03.
				newTilePrefab.name = newTilePrefab.name.Substring(0, newTilePrefab.name.Length-7) + "_" + i.ToString("00");
				newTilePrefab.transform.parent = transform;
				
				// Floor tiles sit one unit apart along x, offset to z -0.1 from the platform tiles
				// at z 0.
				newTilePrefab.transform.localPosition = new Vector3(i, -heightOffset, -0.1f);
			}
		}
		
		//create platform tiles
		for (int x = 0; x < Width; x++){
			for (int y = 0; y < Height; y++){
				GameObject prefab = null;
				switch(TileSizeType){
					case ED_Platform.TileSize.Full:
						ED_BuildHelper.FullTile fullEnum = GetFullTile();
						prefab = ED_BuildHelper.Instance.GetTile(fullEnum);
						break;
					case ED_Platform.TileSize.Half:
						ED_BuildHelper.HalfTile halfEnum = GetHalfTile();
						prefab = ED_BuildHelper.Instance.GetTile(halfEnum);
						break;
					case ED_Platform.TileSize.Bridge:
						ED_BuildHelper.BridgeTile bridgeEnum = GetBridgeTile();
						prefab = ED_BuildHelper.Instance.GetTile(bridgeEnum);
						break;
					default:
						break;
				}
				GameObject newTilePrefab = (GameObject)Instantiate(prefab);
				newTilePrefab.name = newTilePrefab.name.Substring(0, newTilePrefab.name.Length-7) + "_" + x.ToString("00")+"_"+y.ToString("00");
				newTilePrefab.transform.parent = transform; 
				// Rows go downward: tile (x, y) sits at local (x, -y), so a 3x2 grid spans x 0 to
				// 2 and y 0 to -1.
				newTilePrefab.transform.localPosition = new Vector3(x, -y, 0);
			}
		}
		

		
		//add collider if required
		if (HasCollider){
			BoxCollider bc;
			// An existing collider is reused, and it must be a BoxCollider for the cast to
			// succeed.
			if (collider == null){
				bc = gameObject.AddComponent<BoxCollider>();
			} else {
				bc = (BoxCollider)collider;
			}
			
			float sizeY = Height;
			if (TileSizeType== ED_Platform.TileSize.Half){
				sizeY=0.5f;
			}
			if (TileSizeType== ED_Platform.TileSize.Bridge){
				sizeY=0.3f;
			}
				
			bc.size = new Vector3(Width, sizeY, 4); 
			// Centres the box on the tiles. Full 3x2 gives size (3,2,4) and centre (1,-0.5,0).
			// Half gives sizeY 0.5 and centre y 0.25 - 0.5 = -0.25. Bridge gives sizeY 0.3 and
			// centre y 0.35.
			bc.center = new Vector3((Width-1)/2f, -((sizeY-1f) / 2f) - heightOffset,0);
		} else {
			if (collider != null)
				DestroyImmediate(collider);
		}
		
		string tileName = string.Empty;
		switch(TileSizeType){
			case ED_Platform.TileSize.Full:
				tileName = FullTileType.ToString();
				break;
			case ED_Platform.TileSize.Half:
				tileName = HalfTileType.ToString();
				break;
			case ED_Platform.TileSize.Bridge:
				tileName = BridgeTileType.ToString();
				break;
		}
		// For example, a full rock platform of 3x2 is named "Platform Full Rock (3x2)".
		name = "Platform " + TileSizeType.ToString()+ " " + tileName + " ("+Width+"x"+Height+")";
	}

	ED_BuildHelper.FloorTile GetFloorTile(){
		string result = FloorType.ToString() + "_" + UnityEngine.Random.Range(1,2).ToString();		
		return (ED_BuildHelper.FloorTile)Enum.Parse(typeof(ED_BuildHelper.FloorTile), result);
	}
	
	ED_BuildHelper.FullTile GetFullTile(){
		string result = string.Empty;
		switch(FullTileType){
		case ED_Platform.FullTile.Iron:
				return ED_BuildHelper.FullTile.Iron;
			case ED_Platform.FullTile.Mud:
			case ED_Platform.FullTile.Rock:
				// Mud and Rock have numbered variants. Integer Random.Range excludes its upper
				// bound, so this picks _1 to _3, such as "Rock_2". Enum.Parse must find that name
				// in ED_BuildHelper.FullTile or it throws.
				result = FullTileType.ToString() + "_" + UnityEngine.Random.Range(1,4).ToString();
				break;
			default:
				return ED_BuildHelper.FullTile.Iron;
		}
		return (ED_BuildHelper.FullTile)Enum.Parse(typeof(ED_BuildHelper.FullTile), result);
	}
	
	ED_BuildHelper.HalfTile GetHalfTile(){
		string result = HalfTileType.ToString();		
		return (ED_BuildHelper.HalfTile)Enum.Parse(typeof(ED_BuildHelper.HalfTile), result);
	}
	
	ED_BuildHelper.BridgeTile GetBridgeTile(){
		// Picks bridge variant _1 or _2 in the same way.
		string result = BridgeTileType.ToString() + "_" + UnityEngine.Random.Range(1,3).ToString();		
		return (ED_BuildHelper.BridgeTile)Enum.Parse(typeof(ED_BuildHelper.BridgeTile), result);
	}
	
	void OnEnable(){
	}
	
	void OnDisable(){
		
	}
}
