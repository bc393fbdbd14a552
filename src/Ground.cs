using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splits the ground's X/Z footprint into a GridLength by GridLength set of revealer tiles. Arrays
/// are indexed [x, z], where x follows world Z and z follows world X.
/// </summary>
public class Ground : MonoBehaviour
{
    public SpriteRevealer[,] Grid;                           //Storage of the gridtiles
    public Sprite GridSprite;                                 //Sprite for the gridtile
    public float GridHeight;

    public bool[,] GridVisibility;                           //Is the given grid visible or not - used for calculation movement related
    public Vector3[,] GridPosition;                          //Used for our LERP calculations when moving towards the closest grid cell
    public Transform CellPrefab;                             //The Cell prefab for our revealer grid
    public int GridLength;                                   //The length of the grid

    public float BaseTimeToEnable;                           //Default enable time for the tiles
    public float TutorialTimeToEnable;                       //Enable time for the tiles to show during tutorial

    float CellWidth;                                         //Width of the cell GameObject
    float CellHeight;                                        //Height of the cell GameObject

    private Vector3 GroundTopLeft;                           //To keep track of the grounds's top left position - used for calculations
    private Vector3 RevealerOffset;                          //To offset the revealer position vectors to the middle of the grid cell

    public bool IsEnemyGround;
    private void Awake()
    {
        //Calculate how big a given cell is and store the values
        GroundTopLeft = transform.position - new Vector3(transform.localScale.x / 2, 0, transform.localScale.z / 2); ;
        // Example: a ground scaled 10 by 10 with GridLength 5 gives cells 2 units wide and tall,
        // and an offset of 1 unit to the cell centre.
        CellWidth = transform.localScale.x / GridLength;
        CellHeight = transform.localScale.z / GridLength;
        RevealerOffset = new Vector3(CellWidth / 2, 0, CellHeight / 2);

        // The arrays are sized here, but cell positions stay zero until CreateRevealerGrid fills
        // them, so the position lookups need that call first.
        Grid = new SpriteRevealer[GridLength, GridLength];
        GridPosition = new Vector3[GridLength, GridLength];
        GridVisibility = new bool[GridLength, GridLength];
    }
    //Clamp the given position so it stays between the outermost grid cells
    public Vector3 StayInsideBounds(Vector3 pos)
    {
        // Relies on [0,0] holding the smallest X and Z and the last cell holding the largest,
        // which is how CreateRevealerGrid lays the cells out.
        Vector3 topleft = GridPosition[0, 0];
        Vector3 botRight = GridPosition[GridPosition.GetLength(0) - 1, GridPosition.GetLength(1) - 1];

        if (pos.x < topleft.x)
        {
            pos.x = topleft.x;
        }
        else if (pos.x > botRight.x)
        {
            pos.x = botRight.x;
        }
        if (pos.z < topleft.z)
        {
            pos.z = topleft.z;
        }
        else if (pos.z > botRight.z)
        {
            pos.z = botRight.z;
        }

        return pos;
    }

    //Given a trigger box world position, calculate which revealer grid the trigger box is on
    //Also make the revealer grid revealable for a certain time
    public bool RevealStuff(Vector3 pos)
    {
        // The first index comes from world Z and the second from world X, matching the [x, z]
        // layout. It divides Z by CellWidth and X by CellHeight, so the two only line up when the
        // ground is square.
        int x = (int)((pos.z - GroundTopLeft.z) / CellWidth);
        int z = (int)((pos.x - GroundTopLeft.x) / CellHeight);

        // A position just before the top-left edge truncates to 0 rather than going negative, so
        // it still lands on the first cell.
        if (x < 0 || z < 0 || x >= Grid.GetLength(0) || z >= Grid.GetLength(1))
        {
            return false;
        }
        Grid[x, z].RevealThis();
        return true;
    }
	
	public void UnRevealAllNormal()
    {
        UnRevealAll(BaseTimeToEnable);
    }

    public void UnRevealAllTutorial() {
        UnRevealAll(TutorialTimeToEnable);
    }
    //Call unrevealall on all the grids
    private void UnRevealAll(float baseTime)
    {
        if (Grid == null)
        {
            return;
        }
        for (int z = 0; z < GridLength; z++)
        {
            for (int x = 0; x < GridLength; x++)
            {
                if (Grid[x, z] != null)
                {
                    // Delay grows with the tile's diagonal distance, giving a sweeping wave. The
                    // enemy side runs the row index backwards so both sides sweep the same way on
                    // screen. Example: with GridLength 5 and baseTime 0.1, own tile [0,0] waits 0,
                    // enemy tile [0,0] waits 0.5.
                    Grid[x, z].UnRevealThis(baseTime * (IsEnemyGround ? GridLength - x + z : x + z));
                }
            }
        }
    }

    public void RevealAll(bool isPermanent = false)
    {
		if (Grid == null) {
			return;
		}
        foreach (var revealer in Grid)
        {
            if (revealer)
            {
                revealer.RevealThis(isPermanent);
            }
        }
    }

    //Given a the world pos of the given, return its exact grid world position
    public Vector3 GetGridPos(Vector3 pos)
    {
        int x = (int)((pos.z - GroundTopLeft.z) / CellWidth);
        int z = (int)((pos.x - GroundTopLeft.x) / CellHeight);

        // Clamps to the nearest edge cell, so any world position maps onto the grid.
        if (x >= GridPosition.GetLength(0))
        {
            x = GridPosition.GetLength(0) - 1;
        }
        else if (x < 0)
        {
            x = 0;
        }

        if (z >= GridPosition.GetLength(1))
        {
            z = GridPosition.GetLength(1) - 1;
        }
        else if (z < 0)
        {
            z = 0;
        }
        return GridPosition[x,z];
    }
    //Given the length of the grid, calculate the value and return it exact middle
    public Vector3 CenterPos()
    {
        int x = GridPosition.GetLength(0) / 2;
        int z = GridPosition.GetLength(1) / 2;
        return GridPosition[x, z];
    }
    //Return a random grid pos
    public Vector3 RandomPos()
    {
        // Random.Range(0, 100) is exclusive of 100, so any length from 1 to 100 is reachable.
        // Taking the modulo biases toward lower indices when the length does not divide 100.
        int x = Random.Range(0, 100) % Grid.GetLength(0);
        int z = Random.Range(0, 100) % Grid.GetLength(1);
        return GridPosition[x, z];
    }
    //Return a specific grid position
    public Vector3 SpecificPos(int row, int column)
    {
        return GridPosition[row, column];
    }

    public Vector3 GetRevealedPos()
    {
        // Loops until it draws a revealed tile. Every slot must be filled, and at least one tile
        // must be revealed, or this never returns.
        while(true)
        {
            int x = Random.Range(0, 100) % Grid.GetLength(0);
            int z = Random.Range(0, 100) % Grid.GetLength(1);

            if(Grid[x,z].IsRevealed)
            {
                return Grid[x, z].transform.position;
            }
        }
    }

    public Vector3 GetHiddenPos()
    {
        // Loops until it draws a hidden tile, so at least one tile must be hidden or this never
        // returns.
        while (true)
        {
            int x = Random.Range(0, 100) % Grid.GetLength(0);
            int z = Random.Range(0, 100) % Grid.GetLength(1);

            if (!Grid[x, z].IsRevealed)
            {
                return Grid[x, z].transform.position;
            }
        }
    }
    //When dodging, move the bullets to a random position (If same X,Y Cell Pos)
    public Vector3 DodgePos(Vector3 bulletPos, Vector3 currentPos)
    {
        int x = (int)((bulletPos.z - GroundTopLeft.z) / CellWidth);
        int z = (int)((bulletPos.x - GroundTopLeft.x) / CellHeight);

        if (x >= GridPosition.GetLength(0))
        {
            x = GridPosition.GetLength(0) - 1;
        }
        else if (x < 0)
        {
            x = 0;
        }

        if (z >= GridPosition.GetLength(1))
        {
            z = GridPosition.GetLength(1) - 1;
        }
        else if (z < 0)
        {
            z = 0;
        }

        int x2 = (int)((currentPos.z - GroundTopLeft.z) / CellWidth);
        int z2 = (int)((currentPos.x - GroundTopLeft.x) / CellHeight);

        if (x2 >= GridPosition.GetLength(0))
        {
            x2 = GridPosition.GetLength(0) - 1;
        }
        else if (x2 < 0)
        {
            x2 = 0;
        }

        if (z2 >= GridPosition.GetLength(1))
        {
            z2 = GridPosition.GetLength(1) - 1;
        }
        else if (z2 < 0)
        {
            z2 = 0;
        }

        //Finger wise if player doesn't move
        if (x == x2 && z == z2)
        {
            int n = 0;
            int m = 0;
            if (x == 0)
            {
                // The integer form of Random.Range excludes its upper bound, so the offset runs
                // from 1 to length-2 and stays inside the grid.
                n = x2 + Random.Range(1, GridPosition.GetLength(0) - 1);
            }
            else if (x == GridPosition.GetLength(0) - 1)
            {
                n = x2 - Random.Range(1, GridPosition.GetLength(0) - 1);
            }
            else
            {
                while (true)
                {
                    n = Random.Range(0, GridPosition.GetLength(0));
                    if (n != x2)
                    {
                        break;
                    }
                }


            }

            // Any value set for m in these branches is then replaced by the loop that follows.
            if (z == 0)
            {
                m = z2 + Random.Range(1, GridPosition.GetLength(1) - 1);
            }
            else if (z == GridPosition.GetLength(1) - 1)
            {
                m = z2 - Random.Range(1, GridPosition.GetLength(1) - 1);
            }

            while (true)
            {
                m = Random.Range(0, GridPosition.GetLength(1));
                if (m != z2)
                {
                    break;
                }
            }

            return GridPosition[n, m];
        }

        return GridPosition[x2, z2];
    }
    //Given a certain cell, return its position and its adjacent cells in a given list
    public List<Vector3> GetAdjacentPos(Vector3 pos, bool allEightElements = false)
    {
        int x = (int)((pos.z - GroundTopLeft.z) / CellWidth);
        int z = (int)((pos.x - GroundTopLeft.x) / CellHeight);

        if (x >= GridPosition.GetLength(0))
        {
            x = GridPosition.GetLength(0) - 1;
        }
        else if (x < 0)
        {
            x = 0;
        }

        if (z >= GridPosition.GetLength(1))
        {
            z = GridPosition.GetLength(1) - 1;
        }
        else if (z < 0)
        {
            z = 0;
        }

        List<Vector3> ret = new List<Vector3>();
        // The centre cell always comes first, followed by its neighbours.
        ret.Add(GetGridPos(pos));

        foreach (var item in HNExtensionMethods.AdjacentElements(GridPosition, x, z, allEightElements))
        {
            ret.Add(item);
        }

        return ret;
    }

    public List<Vector3> GetExtraAdjacentPos(Vector3 pos)
    {
        List<Vector3> ret = new List<Vector3>();

        int x = (int)((pos.z - GroundTopLeft.z) / CellWidth);
        int z = (int)((pos.x - GroundTopLeft.x) / CellHeight);

        if (x >= GridPosition.GetLength(0))
        {
            x = GridPosition.GetLength(0) - 1;
        }
        else if (x < 0)
        {
            x = 0;
        }

        if (z >= GridPosition.GetLength(1))
        {
            z = GridPosition.GetLength(1) - 1;
        }
        else if (z < 0)
        {
            z = 0;
        }

        foreach (var item in HNExtensionMethods.ExtraAdjacentElements(GridPosition, x, z))
        {
            ret.Add(item);
        }

        return ret;
    }
    //Create the revealer grid
    public void CreateRevealerGrid(bool initializeTiles)
    {
        for (int z = 0; z < GridLength; z++)
        {
            for (int x = 0; x < GridLength; x++)
            {
                //Calculate the position of the grid and store it
                Vector3 tilePos = GroundTopLeft + new Vector3(CellWidth * z, 0, CellHeight * x) + RevealerOffset;
                tilePos.y = GridHeight;
                GridPosition[x, z] = tilePos;
                GridVisibility[x, z] = true;

                //Instantiate the revealer grid cell and store it as well
                Transform newTile = Instantiate(CellPrefab) as Transform;
                newTile.position = tilePos;
                // The name joins z and x with no separator, so at 10 or more cells names can
                // repeat. For example, z=1,x=11 and z=11,x=1 both give "111".
                newTile.name = transform.name + " Revealer " + z + x;
                newTile.tag = tag;
                Grid[x, z] = newTile.GetComponent<SpriteRevealer>();
                // The tile keeps its own x and z indices, which are then passed back to it.
                Grid[x, z].Init(x, z, GridSprite, 0.72f);
            }
        }

        //Do the fancy revealing animation when starting
        if (initializeTiles)
        {
            UnRevealAll(BaseTimeToEnable);
        }
        else {
            RevealAll(true);
        }

        //For calculations
        GameManager.Instance.OpponentProjectileFeedback.EndScale = CellWidth * 1.6f;
        GameManager.Instance.SelfProjectileFeedback.EndScale = CellWidth * 1.6f;
        GameManager.Instance.OpponentGroundFeedback.transform.localScale = new Vector3(CellWidth * 1.6f, CellWidth * 1.6f, 1);
        GameManager.Instance.SelfGroundFeedback.transform.localScale = new Vector3(CellWidth * 1.6f, CellWidth * 1.6f, 1);
    }
    public void DestroyGrid()
    {
        // Clears position data as well as tiles. Later lookups return Vector3.zero until the grid
        // is created again.
        for (int z = 0; z < GridLength; z++)
        {
            for (int x = 0; x < GridLength; x++)
            {
                if (Grid[x,z])
                {
                    Destroy(Grid[x , z].gameObject);
                }
                GridPosition[x, z] = Vector3.zero;
                GridVisibility[x, z] = false;
            }
        }
    }
}
