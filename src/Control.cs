/*
 * Per-piece flip logic for the food stacks. Every frame each piece raycasts in four directions to
 * find neighbouring items; a piece with rotatableObj assigned reads a mouse swipe while both its
 * own and the global readyTurn flags are true. A recognised swipe starts a coroutine that locks
 * input, parents the moving piece or stack under a temporary pivot, and tweens a 180-degree flip
 * with DOTween. It also attaches a CollisionData so the landing merges the stacks. TurnCompleted
 * or TurnCancelled then releases the locks. halfSW lists the pieces of this piece's stack, and
 * groundPiece is that stack's base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Control : MonoBehaviour
{
    /// <summary>
    /// Each piece's Awake overwrites this, so it holds the last piece awakened.
    /// </summary>
    public static Control instance;
    [HideInInspector]
    public Vector3 mouseDownPos, mouseUpPos, diffPos;
    /// <summary>
    /// Per-piece lock; sandwitch_Items.readyTurn is the lock shared by all pieces, so only one flip
    /// runs at a time.
    /// </summary>
    public bool readyTurn;
    RaycastHit hit;
    public bool left, right, up, down, onGround;
    public int speed;
    /// <summary>
    /// Recomputed every Update as halfSW.Count - 1; a neighbour's flip reads it to size its z
    /// offset.
    /// </summary>
    public int noPiecesOnTop;
    float fSpeed;
    /// <summary>
    /// Starts as just this piece (added in Start); CollisionData later replaces it with a list
    /// shared by the whole stack.
    /// </summary>
    public List<Control> halfSW = new List<Control>();
    Sandwitch_items sandwitch_Items;
    BoxCollider boxCollider;
    public GameObject rotatableObj;
    /// <summary>
    /// The four neighbour fields are refreshed each frame by CheckingAllDirections and are null
    /// when no item lies within 1 unit. groundPiece is set to self by OnTriggerStay on the ground,
    /// or to the merged base by CollisionData.
    /// </summary>
    public Control leftHitObj, rightHitObj, forwardHitObj, backwardHitObj, groundPiece;
    private void Awake()
    {
        instance = this;
        readyTurn = true;
        noPiecesOnTop = 0;
        boxCollider = GetComponent<BoxCollider>();
    }
    void Start()
    {
        sandwitch_Items = FindObjectOfType<Sandwitch_items>();
        speed = 10;
        fSpeed = speed;
        // Guarded because halfSW may already contain this piece when Start runs.
        if (!halfSW.Contains(this))
        {
            halfSW.Add(this);
        }
    }

    void Update()
    {
        CheckingAllDirections();
        // Flips are read only on a piece given a rotatableObj, and only while no other flip is in
        // progress.
        if (rotatableObj && readyTurn && sandwitch_Items.readyTurn)
        {
            Swipe();
        }
        // Keeps the count in step with halfSW after merges.
        noPiecesOnTop = halfSW.Count - 1;
      
    }
    private void Swipe()
    {
        if (Input.GetMouseButtonDown(0))
        {
            mouseDownPos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            mouseUpPos = Input.mousePosition;
            diffPos = mouseUpPos - mouseDownPos;
            // The direction is classified on the unit vector, so swipe length does not matter.
            diffPos.Normalize();

            // Each branch needs one axis to dominate within ±0.25; a drag of (100, 20) normalises
            // to about (0.98, 0.20) and counts as right, while (100, 40) gives about (0.93, 0.37)
            // and matches no branch, so it is ignored.
            if (diffPos.x > 0 && diffPos.y > -0.25f && diffPos.y < 0.25f)// for right
            {
                Debug.Log("Right");
                // The flag checked is on the rotatable piece's ground base, not on this piece.
                if (rotatableObj.GetComponent<Control>().groundPiece.right == true)
                    StartCoroutine(SwippedRight());
                return;
            }
            else if (diffPos.x < 0 && diffPos.y > -0.25f && diffPos.y < 0.25f)//for left
            {
                Debug.Log("Left");
                if (rotatableObj.GetComponent<Control>().groundPiece.left == true)
                    StartCoroutine(SwippedLeft());
                return;
            }
            else if (diffPos.y > 0 && diffPos.x > -0.25f && diffPos.x < 0.25f)// for forward
            {
                Debug.Log("forward: ");
                if (rotatableObj.GetComponent<Control>().groundPiece.up == true)
                    StartCoroutine(SwippedForward());
                return;
            }
            else if (diffPos.y < 0 && diffPos.x > -0.25f && diffPos.x < 0.25f)// for backward
            {
                Debug.Log("Backward");

                if (rotatableObj.GetComponent<Control>().groundPiece.down == true)
                    StartCoroutine(SwippedBackWard());
                return;
            }
        }
    }
    /// <summary>
    /// Flips right. Both locks are taken and this collider is disabled before any check, so it is
    /// neither hit by raycasts nor fires triggers during the flip.
    /// </summary>
    IEnumerator SwippedRight()
    {
        sandwitch_Items.readyTurn = false;
        readyTurn = false;
        boxCollider.enabled = false;
        // A lone piece resting on the ground uses its own right neighbour.
        if (onGround && halfSW.Count == 1)
        {
            if (rightHitObj.onGround == true)
            {
                gameObject.AddComponent<CollisionData>();
                GameObject temp = new GameObject();
                // The z offset is 0.1 per piece in the target stack; a neighbour with 2 on top
                // gives (2 + 1) / 10 = 0.3.
                float zStack = (rightHitObj.noPiecesOnTop + 1) / 10f;
                Vector3 newPosition = rotatableObj.transform.position + new Vector3(0.5f, 0, -zStack);

                temp.transform.position = newPosition;

                for (int i = 0; i < halfSW.Count; i++)
                {
                    halfSW[i].transform.parent = temp.transform;
                }
                // The flip is 180 degrees about y over 0.25 s; TurnCompleted runs when the tween
                // ends.
                temp.transform.DORotate(new Vector3(0, -180, 0), 0.25f).SetEase(Ease.Linear).OnComplete(() =>
                 {
                     TurnCompleted(temp);
                 });
                // The coroutine ends here while the tween keeps running on its own.
                yield return null;
            }
            else
                TurnCancelled();
        }
        else if (groundPiece.rightHitObj.onGround)
        {
            GameObject temp = new GameObject();
            // Both stacks add to the offset; a 2-piece neighbour and a 3-piece own stack give (2 +
            // 3 - 1) / 10 = 0.4.
            float zStack = (groundPiece.rightHitObj.halfSW.Count + groundPiece.halfSW.Count - 1) / 10f;
            print(zStack);
            // The pivot's z is reset to 0 before the offset instead of using the piece's own z.
            Vector3 newPosition = new Vector3(rotatableObj.transform.position.x, rotatableObj.transform.position.y, 0) + new Vector3(0.5f, 0, -zStack);
            temp.transform.position = newPosition;
            GameObject ob = null;
            // While parenting every piece, this also tracks the piece with the smallest z, which
            // receives the CollisionData.
            for (int i = 0; i < halfSW.Count; i++)
            {
                if (ob == null)
                {
                    ob = halfSW[i].gameObject;
                }
                else
                {
                    if (ob.transform.position.z > halfSW[i].transform.position.z)
                    {
                        ob = halfSW[i].gameObject;
                    }
                }
                halfSW[i].transform.parent = temp.transform;
            }
            ob.AddComponent<CollisionData>();
            temp.transform.DORotate(new Vector3(0, -180, 0), 0.25f).SetEase(Ease.Linear).OnComplete(() =>
            {
                TurnCompleted(temp);
            });
            yield return null;
        }
        else
            TurnCancelled();
    }

    /// <summary>
    /// Mirror of SwippedRight using -0.5 on x and +180 degrees about y; the single-piece branch
    /// parents groundPiece.halfSW instead of halfSW.
    /// </summary>
    IEnumerator SwippedLeft()
    {
        sandwitch_Items.readyTurn = false;
        readyTurn = false;
        boxCollider.enabled = false;
        if (onGround && halfSW.Count == 1)
        {
            if (leftHitObj.onGround == true)
            {
                gameObject.AddComponent<CollisionData>();
                GameObject temp = new GameObject();
                float zStack = (leftHitObj.noPiecesOnTop + 1) / 10f;
                Vector3 newPosition = rotatableObj.transform.position + new Vector3(-0.5f, 0, -zStack);
                temp.transform.position = newPosition;

                for (int i = 0; i < groundPiece.halfSW.Count; i++)
                {
                    groundPiece.halfSW[i].transform.parent = temp.transform;
                }
                temp.transform.DORotate(new Vector3(0, 180, 0), 0.25f).SetEase(Ease.Linear).OnComplete(() =>
                 {
                     TurnCompleted(temp);
                 });
                yield return null;
            }
            else
                TurnCancelled();
        }
        else if (groundPiece.leftHitObj.onGround)
        {
            GameObject temp = new GameObject();
            float zStack = (groundPiece.leftHitObj.halfSW.Count + groundPiece.halfSW.Count - 1) / 10f;
            print(zStack);
            Vector3 newPosition = new Vector3(rotatableObj.transform.position.x, rotatableObj.transform.position.y, 0) + new Vector3(-0.5f, 0, -zStack);
            temp.transform.position = newPosition;
            GameObject ob = null;
            for (int i = 0; i < halfSW.Count; i++)
            {
                if (ob == null)
                {
                    ob = halfSW[i].gameObject;
                }
                else
                {
                    if (ob.transform.position.z > halfSW[i].transform.position.z)
                    {
                        ob = halfSW[i].gameObject;
                    }
                }

                halfSW[i].transform.parent = temp.transform;
            }
            ob.AddComponent<CollisionData>();
            temp.transform.DORotate(new Vector3(0, 180, 0), 0.25f).SetEase(Ease.Linear).OnComplete(() =>
            {
                TurnCompleted(temp);
            });
            yield return null;
        }
        else
            TurnCancelled();
    }
    /// <summary>
    /// Forward version: the pivot moves +0.5 on y and the flip turns about x; the stacked branch
    /// also resets the pivot's x to 0.
    /// </summary>
    IEnumerator SwippedForward()
    {
        sandwitch_Items.readyTurn = false;
        readyTurn = false;
        boxCollider.enabled = false;
        if (onGround && halfSW.Count == 1)
        {
            if (forwardHitObj.onGround == true)
            {
                gameObject.AddComponent<CollisionData>();
                GameObject temp = new GameObject();
                float zStack = (forwardHitObj.noPiecesOnTop + 1) / 10f;
                Vector3 newPosition = rotatableObj.transform.position + new Vector3(0, 0.5f, -zStack);

                temp.transform.position = newPosition;

                for (int i = 0; i < halfSW.Count; i++)
                {
                    halfSW[i].transform.parent = temp.transform;

                }
                temp.transform.DORotate(new Vector3(180, 0, 0), 0.25f).SetEase(Ease.Linear).OnComplete(() =>
                 {
                     TurnCompleted(temp);
                 });
                yield return null;
            }
            else
                TurnCancelled();
        }
        else if (groundPiece.forwardHitObj.onGround)
        {
            GameObject temp = new GameObject();
            float zStack = (groundPiece.forwardHitObj.halfSW.Count + groundPiece.halfSW.Count - 1) / 10f;
            print(zStack);
            Vector3 newPosition = new Vector3(0, rotatableObj.transform.position.y, 0) + new Vector3(0, 0.5f, -zStack);

            temp.transform.position = newPosition;
            GameObject ob = null;
            for (int i = 0; i < halfSW.Count; i++)
            {
                if (ob == null)
                {
                    ob = halfSW[i].gameObject;
                }
                else
                {
                    if (ob.transform.position.z > halfSW[i].transform.position.z)
                    {
                        ob = halfSW[i].gameObject;
                    }
                }
                halfSW[i].transform.parent = temp.transform;
            }
            ob.AddComponent<CollisionData>();
            temp.transform.DORotate(new Vector3(180, 0, 0), 0.25f).SetEase(Ease.Linear).OnComplete(() =>
            {
                TurnCompleted(temp);
            });
            yield return null;
        }
        else
            TurnCancelled();
    }

    /// <summary>
    /// Mirror of SwippedForward using -0.5 on y and -180 degrees about x.
    /// </summary>
    IEnumerator SwippedBackWard()
    {
        sandwitch_Items.readyTurn = false;
        readyTurn = false;
        boxCollider.enabled = false;
        if (onGround && halfSW.Count == 1)
        {
            if (backwardHitObj.onGround == true)
            {
                gameObject.AddComponent<CollisionData>();
                GameObject temp = new GameObject();
                float zStack = (backwardHitObj.noPiecesOnTop + 1) / 10f;

                Vector3 newPosition = rotatableObj.transform.position + new Vector3(0, -0.5f, -zStack);

                temp.transform.position = newPosition;

                for (int i = 0; i < halfSW.Count; i++)
                {
                    halfSW[i].transform.parent = temp.transform;
                }
                temp.transform.DORotate(new Vector3(-180, 0, 0), 0.25f).SetEase(Ease.Linear).OnComplete(() =>
                 {
                     TurnCompleted(temp);
                 });
                yield return null;
            }
            else
                TurnCancelled();
        }
        else if (groundPiece.backwardHitObj.onGround)
        {
            GameObject temp = new GameObject();
            float zStack = (groundPiece.backwardHitObj.halfSW.Count + groundPiece.halfSW.Count - 1) / 10f;
            print(zStack);
            Vector3 newPosition = new Vector3(0, rotatableObj.transform.position.y, 0) + new Vector3(0, -0.5f, -zStack);
            temp.transform.position = newPosition;
            GameObject ob = null;
            for (int i = 0; i < halfSW.Count; i++)
            {
                if (ob == null)
                {
                    ob = halfSW[i].gameObject;
                }
                else
                {
                    if (ob.transform.position.z > halfSW[i].transform.position.z)
                    {
                        ob = halfSW[i].gameObject;
                    }
                }
                halfSW[i].transform.parent = temp.transform;
            }
            ob.AddComponent<CollisionData>();
            temp.transform.DORotate(new Vector3(-180, 0, 0), 0.25f).SetEase(Ease.Linear).OnComplete(() =>
            {
                TurnCompleted(temp);
            });
            yield return null;
        }
        else
            TurnCancelled();
    }

    /// <summary>
    /// Runs from the tween's OnComplete. It re-enables the collider and frees both locks, then
    /// clears rotatableObj so this piece stops reading swipes until it gets a new one.
    /// </summary>
    void TurnCompleted(GameObject temp)
    {
        SoundControl.Instance.PlaySound(SoundType.foodSwipeCompressed.ToString(), 1);
        reset();
        readyTurn = true;
        rotatableObj = null;
        sandwitch_Items.readyTurn = true;
        // The fold particles come from an Effects component on this object or one of its children.
        transform.GetComponentInChildren<Effects>().foldParticles.GetComponent<ParticleSystem>().Play();
        // Unparenting keeps world transforms, so the pieces stay where the flip left them before
        // the pivot is destroyed.
        temp.transform.DetachChildren();
        Destroy(temp);
    }
    /// <summary>
    /// Releases the locks and the collider when the swipe's target is not on the ground.
    /// </summary>
    void TurnCancelled()
    {
        // rotatableObj is left assigned, so the same piece can try another swipe.
        reset();
        readyTurn = true;
        sandwitch_Items.readyTurn = true;
    }
    IEnumerator Rotate(GameObject temp, Vector3 pos, float duration = 1)
    {
        float elapsed = 0;
        while (elapsed < duration)
        {
            temp.transform.RotateAround(pos, new Vector3(1, 0, 0), fSpeed * Time.deltaTime);
            elapsed += Time.deltaTime;
            yield return null;
        }
    }
    /// <summary>
    /// Rays start 0.5 from the centre and reach 1 unit; screen up and down map to world y, which
    /// fills forwardHitObj and backwardHitObj.
    /// </summary>
    void CheckingAllDirections()
    {
        left = RaycastGivenDirections(transform.position + new Vector3(-0.5f, 0, 0), Vector3.left,
            hit, 1, out leftHitObj);
        right = RaycastGivenDirections(transform.position + new Vector3(0.5f, 0, 0), Vector3.right,
           hit, 1, out rightHitObj);
        up = RaycastGivenDirections(transform.position + new Vector3(0, 0.5f, 0), Vector3.up,
            hit, 1, out forwardHitObj);
        down = RaycastGivenDirections(transform.position + new Vector3(0, -0.5f, 0), Vector3.down,
            hit, 1, out backwardHitObj);
    }
    /// <summary>
    /// hit is passed by value, so the field is left unchanged. The result is true only when the
    /// first collider hit is tagged "item"; any other tag blocks the direction.
    /// </summary>
    bool RaycastGivenDirections(Vector3 position, Vector3 direction, RaycastHit hit, float distance, out Control HitObj)
    {
        Debug.DrawRay(position, direction * 2, Color.red);
        if (Physics.Raycast(position, direction, out hit, distance))
        {
            if (hit.collider.tag == "item")
            {
                HitObj = hit.collider.gameObject.GetComponent<Control>();
                return true;
            }
            else
            {
                HitObj = null;
                return false;
            }
        }
        else
        {
            HitObj = null;
            return false;
        }
    }

    /// <summary>
    /// Runs every physics step while overlapping ground, so a piece still touching it is marked
    /// grounded again and becomes its own base.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.tag.Equals("ground"))
        {
            onGround = true;
            groundPiece = this.GetComponent<Control>();
        }
    }
    /// <summary>
    /// The direction flags are recomputed by the next Update anyway; the collider re-enable is what
    /// lets the piece be detected again.
    /// </summary>
    void reset()
    {
        boxCollider.enabled = true;
        left = false;
        right = false;
        down = false;
        up = false;
    }
}
