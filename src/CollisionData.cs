/*
 * Merges a flipping stack into the stack it lands on and judges the sandwich. Control adds this
 * component to a single flipping piece, or to the lowest-z piece of a flipping stack. On first
 * trigger contact with an "item" outside its own stack, it copies its pieces into the target
 * base's halfSW, points every piece at that shared list and base, and refreshes the piece counts.
 * Once one stack holds every item, it checks that both z-ends are bread, then removes itself.
 */
using UnityEngine;
using System.Linq;

public class CollisionData : MonoBehaviour
{
    public static CollisionData instance;
    Control myControl;
    Sandwitch_items sandwitch_Items;
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        sandwitch_Items = FindObjectOfType<Sandwitch_items>();
    }
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("this:" + this.gameObject.name + " other" + other.name);

        // Pieces already in this stack (its own, or the target's once merged) are skipped, so a
        // landing merges and judges once.
        if (other.tag.Equals("item") && !GetComponent<Control>().halfSW.Contains(other.GetComponent<Control>()))
        {
            // The moving piece joins the target's stack, so it adopts that stack's base.
            GetComponent<Control>().onGround = false;
            GetComponent<Control>().groundPiece = other.GetComponent<Control>().groundPiece;
           
            // Adding must run first so the shared list handed out next already holds the moving
            // pieces.
            AddingGroundPiece(other);
            SettingGroundPieceToallOurObj(other);
            // other.halfSW is now the shared list; a merged stack of 3 gives 2 pieces on top.
            other.GetComponent<Control>().noPiecesOnTop = other.GetComponent<Control>().halfSW.Count - 1;
            other.GetComponent<Control>().groundPiece.noPiecesOnTop = other.GetComponent<Control>().halfSW.Count-1;
            LevelComplete(other);
            // Only this component goes, after 0.1 s, so the piece can receive a fresh one on its
            // next flip.
            Destroy(this, 0.1f);
        }
    }
    void AddingGroundPiece(Collider other)
    {
        myControl = GetComponent<Control>();
        for (int i = 0; i < myControl.halfSW.Count; i++)
        {
            if (!other.GetComponent<Control>().groundPiece.halfSW.Contains(myControl.halfSW[i]))
            {
                other.GetComponent<Control>().groundPiece.halfSW.Add(myControl.halfSW[i]);
            }
        }
    }

    void SettingGroundPieceToallOurObj(Collider other)
    {
        Control tempControl = other.GetComponent<Control>();
        for (int i = 0; i < tempControl.groundPiece.halfSW.Count; i++)
        {
            tempControl.groundPiece.halfSW[i].groundPiece = other.GetComponent<Control>().groundPiece;
            // Every piece now references the same List, so later additions show up for all of
            // them.
            tempControl.groundPiece.halfSW[i].halfSW = other.GetComponent<Control>().groundPiece.halfSW;
            tempControl.groundPiece.halfSW[i].onGround = false;

        }
    }

    void LevelComplete(Collider other)
    {
        // Judging waits until the merged stack holds every item in the level.
        if (sandwitch_Items.totalObj == other.GetComponent<Control>().halfSW.Count)
        {
            CheckForLevelComplete(other);
        }
    }

    void CheckForLevelComplete(Collider other)
    {
        // Ascending z, so the first and last entries are the two outer pieces.
        sandwitch_Items.completeSandwitch = other.GetComponent<Control>().halfSW.OrderBy(x => x.transform.position.z).ToList();

        if (sandwitch_Items.completeSandwitch[0].name.Contains("Bread") &&
        sandwitch_Items.completeSandwitch[sandwitch_Items.completeSandwitch.Count - 1].name.Contains("Bread"))
        {
            print("Sandwitch Completed");
            sandwitch_Items.StartCoroutine(sandwitch_Items.AfterLevelComplete());
        }
        else
        {
            //GAME OVER....LEVEL FAILED
            TJApp.ShowToast("游戏失败");
        }
    }
}
