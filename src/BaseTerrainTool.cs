/*
 * Drives a digging or cleaning tool that pops up under a selected block, acts when its rise
 * finishes, then sinks and deactivates. UseTool stores the block and calls ResetToolPosition,
 * which places the tool below the block and tweens it up. During that rise Update raycasts for a
 * fossil, and OnAnimationComplete reads the result. Digging tools push and destroy nearby terrain
 * rocks, brushes destroy Dirt-tagged pieces, and the spray plays a particle effect. Outcomes are
 * reported through events for rocks gone, animation over, fossil cleaned, fossil sprayed and tool
 * hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseTerrainTool : MonoBehaviour
{
    private TerrainGenerator _terrain;
    [SerializeField]
    private Transform _dustRocks;
    public ToolTypes _type = ToolTypes.None;
    private Transform _waterParticles;
    public enum ToolTypes
    {
        None = -1, Pala, Pico, Martillo, CepilloChico, CepilloGrande, Spray
    }
    private Transform _selectedBlock;
    private List<GameObject> _dirtObjects;
    private bool _fossilCleaned = false;
    /// <summary>
    /// Dirt count recorded by RemoveHalfDirt and read later by RemoveOtherHalfDirt to size the
    /// second pass.
    /// </summary>
    private int _dirtObjectsCount;
    private LayerMask _layerMask;
    private Transform _collider;
    /// <summary>
    /// True only between ResetToolPosition and OnAnimationComplete, which limits the fossil raycast
    /// in Update to the rise.
    /// </summary>
    private bool _checkCollision = false;
    /// <summary>
    /// Set true by Update when a ray hits a Fossil, and cleared once OnAnimationComplete has acted
    /// on it.
    /// </summary>
    private bool _collidingFossil;

    public delegate void OnRocksEvent();

    public event OnRocksEvent OnRocksDestroyed;

    public delegate void OnAnimationOverEvent();

    public event OnAnimationOverEvent OnAnimationOver;

    public delegate void OnFossilCleanedEvent();

    public event OnFossilCleanedEvent OnFossilCleaned;

    public delegate void OnFossilSprayedEvent();

    public event OnFossilSprayedEvent OnFossilSprayed;

    public delegate void OnToolHiddenEvent();
    public event OnToolHiddenEvent ToolHidden;

    public float _radius = 0.3f;

    // Use this for initialization
    private void Awake()
    {
        // Awake expects an object named Terreno carrying a TerrainGenerator, plus children named
        // Collider and _parts on this tool.
        GameObject terrain = GameObject.Find("Terreno");

        _terrain = terrain.GetComponent<TerrainGenerator>();
        _collider = gameObject.transform.Find("Collider");
        _waterParticles = gameObject.transform.Find("_parts");
        _dirtObjects = new List<GameObject>();
        _layerMask = LayerMask.GetMask("FossilsMGLayer");
        OnFossilSprayed += GameManager.Manager.FossilSprayed;
    }

    private void GetDirt()
    {
        _dirtObjects.Clear();
        GameObject[] dirt = GameObject.FindGameObjectsWithTag("Dirt");
        for (int i = 0; i < dirt.Length; i++)
        {
            _dirtObjects.Add(dirt[i]);
        }
    }

    /// <summary>
    /// Usa la herramienta sobre la capa tocada.
    /// </summary>
    public void UseTool(GameObject block)
    {
        if (block == null)
        {
            return;
        }
        _selectedBlock = block.transform;
        ResetToolPosition();
    }

    private void Update()
    {
        if (!_checkCollision) { return; }
        if (IsCleaningTool() && _collider)
        {
            // Casts up to 80 units along the collider's negative local z and stops at the first
            // Fossil-tagged hit; other hits are ignored.
            Vector3 dir = _collider.TransformDirection(new Vector3(0, 0, 1));
            RaycastHit[] hit;
            hit = Physics.RaycastAll(_collider.position, -dir, 80);

            for (int i = 0; i < hit.Length; i++)
            {
                if (hit[i].collider.gameObject.tag == "Fossil")
                {
                    _collidingFossil = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Resets the tool position.
    /// </summary>
    private void ResetToolPosition()
    {
        Vector3 selectedBlockPos = _selectedBlock.position;

        // Only the y offset is used: the tool starts 3 units below the block, so a block at y 2
        // starts the tool at y -1.
        Vector2 offset = new Vector2(.5f, 3);
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Vector2 origin = ray.origin;
        transform.position = new Vector3(origin.x, selectedBlockPos.y - offset.y, transform.position.z);

        _checkCollision = true;
        gameObject.SetActive(true);
        // Half-second rise to the block's y; iTween calls OnAnimationComplete on this object when
        // it ends.
        iTween.MoveTo(gameObject, iTween.Hash("time", 0.5f, "y", selectedBlockPos.y, "easeType", "easeInOutQuad", "loopType", "none", "delay", 0, "isLocal", true, "oncomplete", "OnAnimationComplete", "oncompletetarget", gameObject));
    }

    private void OnAnimationComplete()
    {
        _checkCollision = false;
        if (IsCleaningTool())
        {
            if (_collidingFossil)
            {
                if (_type == ToolTypes.Spray)
                {
                    ShowWaterParticles();
                }
                else
                {
                    GetObjectsInRadius(_selectedBlock);
                }
                _collidingFossil = false;
            }
        }
        else
        {
            GetObjectsInRadius(_selectedBlock);
        }
        if (OnAnimationOver != null)
        {
            OnAnimationOver();
        }
        HideSmooth();
    }

    private bool IsCleaningTool()
    {
        if (_type == ToolTypes.Spray || _type == ToolTypes.CepilloGrande || _type == ToolTypes.CepilloChico)
        {
            return true;
        }
        return false;
    }

    void ShowWaterParticles()
    {
        _waterParticles.gameObject.SetActive(true);
        StartCoroutine("StopWaterParticles");
    }

    IEnumerator StopWaterParticles()
    {
        yield return new WaitForSeconds(1.2f);
        _waterParticles.gameObject.SetActive(false);
        //despues de que se apaga de rociar, limpiar los huesos
        if (OnFossilSprayed != null)
        {
            OnFossilSprayed();
        }
    }

    void HideTool()
    {
        gameObject.SetActive(false);
        if (ToolHidden != null)
        {
            ToolHidden();
        }
    }

    void HideSmooth()
    {
        // Spray waits 1.5 s before sinking, so HideTool runs at 2.0 s, after StopWaterParticles
        // finishes at 1.2 s; deactivating this object sooner would stop that coroutine before it
        // raised OnFossilSprayed.
        float delay = 0f;
        if (_type == ToolTypes.Spray)
        {
            delay = 1.5f;

        }
        iTween.MoveBy(gameObject, iTween.Hash("time", 0.5f, "y", -3f, "delay", delay, "easeType", "easeInOutQuad", "loopType", "none", "oncomplete", "HideTool", "oncompletetarget", gameObject));
    }

    private void GetObjectsInRadius(Transform dustPiece)
    {
        // Pala reads terrain layer 0 and Pico layer 1; Martillo keeps the default 0.
        int layerIndex = 0;
        switch (_type)
        {
            case ToolTypes.Pala:
                layerIndex = 0;
                break;
            case ToolTypes.Pico:
                layerIndex = 1;
                break;
        }

        // Brushes handle dirt instead and skip the rock pass; Spray and None keep the serialized
        // _dustRocks.
        bool removeRocks = true;
        switch (_type)
        {
            case ToolTypes.Pala:
            case ToolTypes.Pico:
            case ToolTypes.Martillo:
                _dustRocks = _terrain.GetLayerAt(layerIndex);
                break;
            case ToolTypes.CepilloChico:
            case ToolTypes.CepilloGrande:
                DirtManagement();
                removeRocks = false;
                break;
        }

        if (removeRocks)
        {
            foreach (Transform rock in _dustRocks)
            {
                //distance between two objects
                float distance = (dustPiece.position - rock.position).sqrMagnitude;
                // sqrMagnitude is compared with _radius as it stands, without squaring it: a rock
                // 0.5 units away gives 0.25 < 0.3 and explodes, while one 0.6 away gives 0.36 and
                // stays.
                if (distance < _radius)
                {
                    ApplyExplosion(rock.gameObject);
                }
            }
        }

    }

    /// <summary>
    /// Destruye la tierra del fosil
    /// </summary>
    private void DirtManagement()
    {
        // In one-brush mode a single pass clears all dirt; otherwise the large brush clears the
        // first half and the small brush the rest.
        bool oneBrush = GameManager.Manager.IsOneBrushOnly;

        if (oneBrush)
        {
            ApplyDirtRemoval();
        }
        else
        {
            if (_type == ToolTypes.CepilloGrande)
            {
                RemoveHalfDirt();
            }
            else if (_type == ToolTypes.CepilloChico)
            {
                RemoveOtherHalfDirt();
            }
        }

    }

    /// <summary>
    /// Must run before RemoveOtherHalfDirt, since it records the total that pass relies on.
    /// Example: 21 pieces gives 10 to remove, by integer division.
    /// </summary>
    private void RemoveHalfDirt()
    {
        GetDirt();
        _dirtObjectsCount = _dirtObjects.Count;
        int howMuchToRemove = _dirtObjectsCount / 2;
        ApplyDirtRemoval(howMuchToRemove);
    }

    private void RemoveOtherHalfDirt()
    {
        // Recorded total minus what the list now holds, since WaitToDestroy refreshes the list
        // after the first pass: 21 recorded and 11 left gives 10. A result of 0 means every piece
        // to ApplyDirtRemoval.
        int howMuchToRemove = _dirtObjectsCount - _dirtObjects.Count;
        ApplyDirtRemoval(howMuchToRemove);
    }

    private void ApplyDirtRemoval(int dirtCount = 0)
    {
        // An empty cache is refilled, so a first call still has pieces to work on; a dirtCount of
        // 0 then selects all of them.
        if (_dirtObjects.Count == 0)
        {
            GetDirt();
        }
        Transform t;
        int remove = dirtCount == 0 ? _dirtObjects.Count : dirtCount;
        GameObject dirtPiece = null;
        for (int i = 0; i < remove; i++)
        {
            dirtPiece = _dirtObjects[i];
            // A destroyed GameObject compares equal to null, so the pass stops at the first piece
            // already gone.
            if (dirtPiece == null)
                break;
            t = dirtPiece.transform.parent.transform;
            // Applies the parent's rotation and scale to the local offset; only pieces whose
            // resulting z is negative are pushed off.
            if (t.TransformVector(dirtPiece.transform.localPosition).z < 0)
            {
                ApplySwipeDrag(dirtPiece);
            }
        }
        // Checks completion 0.5 s later, the same delay the pieces are destroyed with. Four or
        // fewer remaining Dirt objects count as clean.
        StartCoroutine("WaitToDestroy");
    }

    IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds(0.5f);

        // chequea si no hay mas tierra
        GetDirt();

        if (_dirtObjects.Count <= 4)
        {
            if (OnFossilCleaned != null)
            {
                OnFossilCleaned();
            }
            _fossilCleaned = true;
        }
    }

    public void ApplyExplosionTo(GameObject piece)
    {
        ApplyExplosion(piece, true);
    }

    private void ApplyExplosion(GameObject piece, bool laterCheck = false)
    {
		// Explosion origin is jittered up to 0.5 units sideways and in depth, and up to 0.5 above,
		// so pieces scatter in varied directions.
		Vector3 randomPos = new Vector3 (piece.transform.position.x + Random.Range (-0.5f, 0.5f), piece.transform.position.y + Random.Range (0f, 0.5f), piece.transform.position.z + Random.Range (-0.5f, 0.5f));
        float explosionRadius = 5f;
        bool checkRocks = false;

        switch (_type)
        {
            case ToolTypes.Martillo:
                explosionRadius = 5f;
                break;

            case ToolTypes.Pala:
                explosionRadius = 5f;
                break;

            case ToolTypes.Pico:
                // Pico uses a wider 20-unit radius and is the only type that checks whether all
                // rocks are cleared.
                explosionRadius = 20f;
                checkRocks = true;
                break;

            default:
                explosionRadius = 5f;
                break;
        }

        // Pieces that already have a Rigidbody are left alone, so a second hit never adds force or
        // schedules another destroy.
        if (piece.GetComponent<Rigidbody>() == null)
        {
            // Both literals are ints, so Random.Range returns a force of 10 to 19 inclusive.
            piece.AddComponent<Rigidbody>().AddExplosionForce(Random.Range(10, 20), randomPos, explosionRadius);
            Destroy(piece, 0.5f);

            if (checkRocks && !laterCheck)
            {
                StartCoroutine("CheckDestroyedRocks");
            }
        }
    }

    /// <summary>
    /// One of these runs per rock blown up by Pico, each waiting out the 0.5 s destroy delay and
    /// firing OnRocksDestroyed if the terrain then reports no rocks left.
    /// </summary>
    private IEnumerator CheckDestroyedRocks()
    {
        yield return new WaitForSeconds(0.5f);

        if (_terrain.CheckRocksDestroyed())
        {
            if (OnRocksDestroyed != null)
            {
                OnRocksDestroyed();
            }
        }
    }

    private void ApplySwipeDrag(GameObject piece)
    {
        Vector3 randomPos = new Vector3(piece.transform.position.x + Random.Range(-.1f, .1f), piece.transform.position.y + Random.Range(0f, 0.5f), piece.transform.position.z);

        if (piece.GetComponent<Rigidbody>() == null)
        {
            piece.AddComponent<Rigidbody>().AddExplosionForce(Random.Range(10, 20), randomPos, 5f);
        }
        Destroy(piece, 0.5f);
    }

    public bool FossilCleaned
    {
        get { return _fossilCleaned; }
    }

    public ToolTypes Type
    {
        set { _type = value; }
        get { return _type; }
    }

}
