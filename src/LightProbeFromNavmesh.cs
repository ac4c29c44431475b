/*
 * Produces light probe positions, or scene marker objects at the same positions, from either a box
 * grid or the baked navigation mesh. Generator empties the working lists and then takes one of two
 * paths. For Outdoor it fills a grid inside the BoxCollider. For Indoor it reads the navmesh
 * triangulation, builds unique edges, edge lengths and triangle areas, and adds candidate points
 * at vertices, along long edges and at the inner centres of large triangles, each copied onto
 * every enabled height layer. Two welding passes thin the candidates into WeldedProbes, which
 * Generate writes to the LightProbeGroup and GenerateGO turns into tagged GameObjects. CleanDark
 * works later on baked results and drops probes whose lighting is nearly black.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;

[ExecuteInEditMode]
[RequireComponent(typeof(LightProbeGroup), typeof(BoxCollider))]
[AddComponentMenu("DraveTec/Light Probes Generator")]
public class LightProbeFromNavmesh : MonoBehaviour
{

    #region User definitions

    /// <summary>
    /// Outdoor fills a regular grid inside the BoxCollider; Indoor derives points from the
    /// navigation mesh.
    /// </summary>
    public enum _GenerationType { Outdoor, Indoor };
    public _GenerationType GeneratorType = _GenerationType.Indoor;

    /// <summary>
    /// Each enabled layer adds one copy of every candidate point at its own height: the floor
    /// level, the ceiling level, or a middle height between them.
    /// </summary>
    [Header("Generation layers:")]
    public bool GenerateFloor = true;
    public bool GenerateCelling = true;
    public bool GenerateMiddle = false;

    /// <summary>
    /// These three switches choose the Indoor candidate sources; the Outdoor grid ignores them.
    /// </summary>
    [Header("Generate Probes in:")]
    public bool Corners = true;
    public bool LongEdges = true;
    public bool BigPolygons = true;

    /// <summary>
    /// FloorLevel and CellingLevel are added to each candidate's y on the Indoor path, and are used
    /// directly as the grid height on the Outdoor path.
    /// </summary>
    [Range(0, 10), Space (10)]
    [Header("Generation parameters:")]

    public float FloorLevel = 0.1f;
    [Range(0.5f,10)]
    public float CellingLevel = 3.0f;

    /// <summary>
    /// A spacing length: Indoor splits an edge into floor(length / threshold) parts, and Outdoor
    /// divides the box size by it to get the grid cell count.
    /// </summary>
    [Range(1, 10)]
    public float EdgeSplitThreshold = 8;
    /// <summary>
    /// An area: only triangles larger than this get a probe at their centre.
    /// </summary>
    [Range(1, 100)]
    public float PolysSplitTreshold = 2;

    /// <summary>
    /// A candidate with a different candidate closer than this is dropped in the first welding
    /// pass.
    /// </summary>
    [Range(0, 50)]
    public float WeldingDistance = 1.0f;
    
    /// <summary>
    /// Used by CleanDark: a baked probe is kept only if its 27 summed spherical harmonic
    /// coefficients exceed three times this value.
    /// </summary>
    [Range(0, 0.1f), Space (10)]
    public float CleanupTreshold = 0.05f;

    /// <summary>
    /// Lower X and Z corner of the box, relative to this object, set by GenerateOutdoor as the grid
    /// origin.
    /// </summary>
    [Space (10)]
    private float minX;
    private float minZ;

    #endregion

    #region Global vars

    /// <summary>
    /// Navmesh vertex positions; edges and triangles refer to them by index.
    /// </summary>
    List<Vector3> Vertices = new List<Vector3>();
    /// <summary>
    /// Each triangle's three vertex indices, stored as floats in x, y and z and cast back to int
    /// when read.
    /// </summary>
    List<Vector3> Indexes = new List<Vector3>();
    /// <summary>
    /// Edges as pairs of vertex indices, held as (smaller, larger) after SortEdges.
    /// </summary>
    List<Vector2> Edges = new List<Vector2>();

    /// <summary>
    /// EdgesLength[i] is the length of Edges[i], and PolygonSize[i] is the area of triangle
    /// Indexes[i]; both are filled after their source lists are final, so the indices line up.
    /// </summary>
    List<float> EdgesLength = new List<float>();
    List<float> PolygonSize = new List<float>();

    /// <summary>
    /// Probe collects raw candidates; WeldedProbes holds the thinned result that is written out.
    /// </summary>
    List<Vector3> Probe = new List<Vector3>();
    List<Vector3> WeldedProbes = new List<Vector3>();
    BoxCollider boxCollider;

    /// <summary>
    /// Height offsets built from FloorLevel and CellingLevel in GetInitialData, so they take the
    /// values current at generation time.
    /// </summary>
    Vector3 FloorVector;
    Vector3 CellingVector;

    LightProbeGroup Probes;
    NavMeshTriangulation Tris;

    /// <summary>
    /// Size of the last probe set written, refreshed by Generate, GenerateOutdoor and CleanDark.
    /// </summary>
    private int _ProbesCount;
    public int ProbesCount { get { return _ProbesCount; } }
    #endregion

    /// <summary>
    /// Deletes every object tagged SpawnPoint and regenerates the positions. It then creates one
    /// tagged, labelled GameObject per welded position, named from Point_100 upward. Removing the
    /// old markers first keeps repeated runs from piling them up.
    /// </summary>
    public void GenerateGO()
    {
        var oldMarkers = GameObject.FindGameObjectsWithTag ("SpawnPoint");

        foreach (var p in oldMarkers) {
            DestroyImmediate (p);
        }
        Generator ();

        for (int i = 0; i < WeldedProbes.Count; i++) {  
        
            var go = new GameObject ("Point_" + (100 + i));
            go.transform.position = transform.position + WeldedProbes[i];
            go.tag = "SpawnPoint";
            IconManager.AssignLabel (go);
        }
    }

    /// <summary>
    /// Rebuilds the probe list from the scene's baked light probes and keeps only positions whose
    /// lighting is bright enough. It needs a finished bake so that LightmapSettings.lightProbes
    /// holds data, with bakedProbes[q] belonging to positions[q].
    /// </summary>
    public void CleanDark()
    {
        
        WeldedProbes.Clear();
        var bp = LightmapSettings.lightProbes.bakedProbes;
        var p = LightmapSettings.lightProbes.positions;

        for (int q = 0; q < bp.Length; q++)
        {
            // Sums three colour channels times nine coefficients. Example: with CleanupTreshold
            // 0.05, a probe must total more than 0.15 to stay.
            float coefficientSum = 0;
            for (int x = 0; x < 3; x++)
            {
                for (int i = 0; i < 9; i++)
                {
                    coefficientSum += bp[q][x, i];
                }
            }
            if (coefficientSum > CleanupTreshold*3)
            {
                WeldedProbes.Add (p[q] - transform.position);
            }
        }

        Probes = gameObject.GetComponent<LightProbeGroup>();
        Probes.probePositions = WeldedProbes.ToArray();

        _ProbesCount = WeldedProbes.Count;
    }

    /// <summary>
    /// Fills WeldedProbes with a grid over the BoxCollider's X-Z extent at each enabled layer
    /// height and writes it straight to the LightProbeGroup, with no welding.
    /// </summary>
    void GenerateOutdoor()
    {
        boxCollider = GetComponent<BoxCollider>();
        // Taking the smaller of center plus or minus half the size gives the lower edge even when
        // the size is negative.
        minX = Mathf.Min (boxCollider.center.x + boxCollider.size.x / 2, boxCollider.center.x - boxCollider.size.x / 2);
        minZ = Mathf.Min (boxCollider.center.z + boxCollider.size.z / 2, boxCollider.center.z - boxCollider.size.z / 2);
        // Cell count per axis is the box size divided by EdgeSplitThreshold, truncated, and at
        // least one. Example: size 40 and threshold 8 give 5 cells of 8 units, and the inclusive
        // loops place 6 × 6 = 36 points per layer.
        int ix = Mathf.Max (1, (int)(boxCollider.size.x / EdgeSplitThreshold));
        int iz = Mathf.Max (1, (int)(boxCollider.size.z / EdgeSplitThreshold));

        if (GenerateFloor)
        {
            GenerateProbesArray (FloorLevel, ix, iz, boxCollider.size.x/ix, boxCollider.size.z/iz);
        }

        if (GenerateCelling)
        {
            GenerateProbesArray(CellingLevel, ix, iz, boxCollider.size.x/ix, boxCollider.size.z/iz);
        }
        // Here the middle layer sits halfway between the two levels: 0.1 and 3.0 give a height of
        // 1.55.
        if (GenerateMiddle)
        {
        GenerateProbesArray(FloorLevel + (CellingLevel - FloorLevel) / 2,ix, iz, boxCollider.size.x/ix, boxCollider.size.z/iz);
        }

        Probes = gameObject.GetComponent<LightProbeGroup>();
        Probes.probePositions = WeldedProbes.ToArray();

        _ProbesCount = WeldedProbes.Count;
    }

    /// <summary>
    /// Adds (ix + 1) × (iz + 1) points, because both loops include their upper bound, so the grid
    /// reaches both sides of the box.
    /// </summary>
    void GenerateProbesArray(float yLevel, int ix, int iz, float distancex, float distancez)
    {
        for (int x = 0; x <= ix; x++)
        {
            for (int z = 0; z <= iz; z++)
            {

                WeldedProbes.Add(new Vector3(minX + x* distancex, yLevel, minZ + z*distancez));
            }
        }
    }

    /// <summary>
    /// Runs the generator and writes WeldedProbes to the LightProbeGroup. Probes is fetched inside
    /// Generator, by GetInitialData or GenerateOutdoor, before it is used here.
    /// </summary>
    public void Generate()
    {
        Generator();
        _ProbesCount = WeldedProbes.Count;
        Probes.probePositions = WeldedProbes.ToArray();
    }

    void Generator()
    {
        ClearTemporaryArrays();

        //Outdoor
        if (GeneratorType == _GenerationType.Outdoor)
        {
            GenerateOutdoor();
        }
        //Indoor
        else
        {
            // Order matters. Edges are sorted before Utils.RemoveDuplicates runs on them, so that
            // shared edges compare equal. Lengths and areas are computed afterwards, so they stay
            // parallel to Edges and Indexes.
            GetInitialData();

            FillVertexArray();
            FillTrianglesArray();
            FillEdgesArray();
            SortEdges();
            Utils.RemoveDuplicates<Vector2>(ref Edges);
            CalculateEdgesLebgth();
            CalculatePolygonArea();

            AddCornerProbes();
            AddLongEdgeProbes();
            AddBigPolygonProbes();

            Utils.RemoveDuplicates<Vector3>(ref Probe);

            // Pass 1 keeps only isolated candidates. Pass 2 then adds back, in list order, each
            // dropped candidate that is at least WeldingDistance from everything kept so far, so
            // each close cluster keeps its first member.
            WeldingPass1();
            WeldingPass2();

            Utils.RemoveDuplicates<Vector3>(ref WeldedProbes);
        }
    }

    /// <summary>
    /// Empties every working list so that each run starts from scratch; the lists are only ever
    /// appended to.
    /// </summary>
    private void ClearTemporaryArrays()
    {
        if (Vertices != null)
            Vertices.Clear();

        if (Indexes != null)
            Indexes.Clear();

        if (Edges != null)
            Edges.Clear();

        if (EdgesLength != null)
            EdgesLength.Clear();

        if (PolygonSize != null)
            PolygonSize.Clear();

        if (Probe != null)
            Probe.Clear();

        if (WeldedProbes != null)
            WeldedProbes.Clear();
    }

    private void GetInitialData()
    {
        // Reads the current navmesh triangulation, so the navmesh must be baked first.
        Tris = NavMesh.CalculateTriangulation();

        Probes = gameObject.GetComponent<LightProbeGroup>();
        FloorVector = new Vector3(0, FloorLevel, 0);
        CellingVector = new Vector3(0, CellingLevel, 0);
    }


    private void FillVertexArray()
    {
        foreach (var vec in Tris.vertices)
        {
            Vertices.Add(vec);
        }
    }

    private void FillTrianglesArray()
    {
        // Steps by three because the triangulation's index array lists triangles as consecutive
        // triples.
        for (int i = 0; i < Tris.indices.Length; i += 3)
            Indexes.Add(new Vector3(Tris.indices[i], Tris.indices[i + 1], Tris.indices[i + 2]));
    }

    private void FillEdgesArray()
    {
        foreach (var ind in Indexes)
        {
            // Each triangle gives its three sides, so an edge shared by two triangles is added
            // twice.
            var Edge1 = new Vector2(ind.x, ind.y);
            var Edge2 = new Vector2(ind.y, ind.z);
            var Edge3 = new Vector2(ind.x, ind.z);

            Edges.Add(Edge1);
            Edges.Add(Edge2);
            Edges.Add(Edge3);
        }
    }

    private void SortEdges()
    {
        for (int i = 0; i < Edges.Count; i++)
        {
            // Orders each pair as (smaller index, larger index), so (5,2) from one triangle and
            // (2,5) from its neighbour become the same value.
            Edges[i] = new Vector2( Mathf.Min( Edges[i].x, Edges[i].y) , Mathf.Max( Edges[i].x, Edges[i].y)  );
        }
    }

    private void CalculateEdgesLebgth()
    {
        foreach (var edge in Edges)
        {
            var edgeV1 = Vertices[(int)edge.x];
            var edgeV2 = Vertices[(int)edge.y];
            EdgesLength.Add(Vector3.Distance(edgeV1, edgeV2));
        }
    }

    private void CalculatePolygonArea()
    {

        foreach (var index in Indexes)
        {
            var p1 = Vertices[(int)index.x];
            var p2 = Vertices[(int)index.y];
            var p3 = Vertices[(int)index.z];
            // Half the cross product's length is the triangle's area. Example: (0,0,0), (4,0,0)
            // and (0,0,3) give a cross product of length 12 and an area of 6.
            var cross = Vector3.Cross(p1 - p2, p1 - p3);
            PolygonSize.Add(cross.magnitude * 0.5f);
        }
    }

    /// <summary>
    /// Adds a candidate at every navmesh vertex for each enabled layer.
    /// </summary>
    private void AddCornerProbes()
    {
        if (Corners)
            foreach (var vec in Vertices)
            {
                // Subtracting transform.position makes the point relative to this object, as the
                // group's probe positions are local to it.
                var ProbeVectorFloor = vec - transform.position + FloorVector;
                var ProbeVectorCelling = vec - transform.position + CellingVector;
                // The middle offset lies halfway between the two levels: 0.1 and 3.0 give a y
                // offset of 1.55.
                var ProbeVectorMiddle = vec - transform.position + FloorVector + ((CellingVector - FloorVector) / 2);

                if (GenerateFloor)
                    Probe.Add(ProbeVectorFloor);
                if (GenerateCelling)
                    Probe.Add(ProbeVectorCelling);
                if (GenerateMiddle)
                    Probe.Add(ProbeVectorMiddle);
            }
    }

    private void AddLongEdgeProbes()
    {
        //Add Probes in long edges
        if (LongEdges)
        {
            for (int e = 0; e < EdgesLength.Count; e++)
            {
                // Number of parts the edge is split into. Example: with threshold 8, a 20-unit
                // edge gives 2 parts and one probe at q = 1, while a 10-unit edge gives 1 part and
                // gets no extra probe.
                int segmentCount = (int)(EdgesLength[e] / EdgeSplitThreshold);
                if (segmentCount >= 2)
                {
                    for (int q = 1; q <= segmentCount - 1; q++)
                    {
                        var edgeV1 = Vertices[(int)Edges[e].x];
                        var edgeV2 = Vertices[(int)Edges[e].y];
                        // Steps from the first vertex toward the second, in segmentCount equal parts.
                        var ProbeVector = Vector3.Lerp(edgeV1, edgeV2, (float)q / segmentCount);

                        var ProbeVectorFloor = ProbeVector - transform.position + FloorVector;
                        var ProbeVectorCelling = ProbeVector - transform.position + CellingVector;
                        var ProbeVectorMiddle = ProbeVector - transform.position + FloorVector + ((CellingVector - FloorVector) / 2);

                        if (GenerateFloor)
                            Probe.Add(ProbeVectorFloor);
                        if (GenerateCelling)
                            Probe.Add(ProbeVectorCelling);
                        if (GenerateMiddle)
                            Probe.Add(ProbeVectorMiddle);
                    }
                }
            }
        }
    }



    /// <summary>
    /// Keeps a candidate only when every other distinct candidate is at least WeldingDistance away;
    /// an exact copy does not count against it. It compares all pairs, so its cost grows with the
    /// square of the candidate count.
    /// </summary>
    private void WeldingPass1()
    {
        for (int p = 0; p < Probe.Count; p++)
        {
            bool exist = true;
            for (int i = 0; i < Probe.Count; i++)
            {
                exist = exist && ((Vector3.Distance(Probe[p], Probe[i]) >= WeldingDistance) || Probe[p] == Probe[i]);
            }
            if (exist)
            {
                WeldedProbes.Add(Probe[p]);
            }
        }
    }

    /// <summary>
    /// Checks each candidate against the growing WeldedProbes list, so a probe added earlier in
    /// this pass can block later ones; probes already in the list are not added again.
    /// </summary>
    private void WeldingPass2()
    {
        for (int p = 0; p < Probe.Count; p++)
        {
            bool exist = true;
            for (int i = 0; i < WeldedProbes.Count; i++)
            {
                exist = exist && ((Vector3.Distance(Probe[p], WeldedProbes[i]) >= WeldingDistance) || Probe[p] == WeldedProbes[i]);
            }
            if (exist)
            {
                if(!WeldedProbes.Contains( Probe[p]))
                    WeldedProbes.Add(Probe[p]);
            }
        }
    }

    private void Cleanup()
    {
        //check spheres
        List<Vector3> TempList = new List<Vector3>();

        foreach (var wpr in WeldedProbes)
        {
            if (Physics.OverlapSphere(wpr, CleanupTreshold).Length == 0)
                TempList.Add(wpr);
        }

        WeldedProbes = TempList;
    }

    /// <summary>
    /// For each triangle whose area exceeds PolysSplitTreshold, places one candidate where the
    /// angle bisectors from its first two corners meet.
    /// </summary>
    private void AddBigPolygonProbes()
    {
        //Add Probes in big polygons
        if (BigPolygons)
        {
            for (int p = 0; p < Indexes.Count; p++)
            {
                if (PolygonSize[p] > PolysSplitTreshold)
                {
                    var t1 = Vertices[(int)Indexes[p].x];
                    var t2 = Vertices[(int)Indexes[p].y];
                    var t3 = Vertices[(int)Indexes[p].z];
                    // The sum of the two unit vectors leaving t1 along its sides points along the
                    // bisector of the angle at t1; the R vectors do the same at t2.
                    var Edge1 = Vector3.Normalize(t2 - t1);
                    var Edge2 = Vector3.Normalize(t3 - t1);
                    var Edge1Edge2 = Edge1 + Edge2;

                    var Edge1R = Vector3.Normalize(t1 - t2);
                    var Edge2R = Vector3.Normalize(t3 - t2);
                    var Edge1Edge2R = Edge1R + Edge2R;

                    var ProbeVector = LineLineIntersection(t1, Edge1Edge2, t2, Edge1Edge2R);

                    var ProbeVectorFloor = ProbeVector - transform.position + FloorVector;
                    var ProbeVectorCelling = ProbeVector - transform.position + CellingVector;
                    var ProbeVectorMiddle = ProbeVector - transform.position + FloorVector + ((CellingVector - FloorVector) / 2);

                    if (GenerateFloor)
                        Probe.Add(ProbeVectorFloor);
                    if (GenerateCelling)
                        Probe.Add(ProbeVectorCelling);
                    if (GenerateMiddle)
                        Probe.Add(ProbeVectorMiddle);
                }
            }
        }
    }

    /// <summary>
    /// Returns a point on line D, found by solving the two-line system in a single coordinate
    /// plane.
    /// </summary>
    protected Vector3 LineLineIntersection(Vector3 originD, Vector3 directionD, Vector3 originE, Vector3 directionE)
    {
            // Normalizes the local copies, so the returned offset is measured in world units along
            // D.
            directionD.Normalize();
            directionE.Normalize();

        Vector3 normal = Vector3.Cross(directionD, directionE);

        Vector3 differenceOfOrigins = originD - originE;

        // The normal's largest component picks the plane and is also the divisor, which keeps the
        // division off the smallest component.
        float absNormalX = Mathf.Abs(normal.x);
        float absNormalY = Mathf.Abs(normal.y);
        float absNormalZ = Mathf.Abs(normal.z);

        float distanceAlongD;

        if (absNormalZ > absNormalX && absNormalZ > absNormalY)
        {
            distanceAlongD = ((differenceOfOrigins.x * directionE.y) - (differenceOfOrigins.y * directionE.x)) / normal.z;
        }
        else if (absNormalX > absNormalY)
        {
            distanceAlongD = ((differenceOfOrigins.y * directionE.z) - (differenceOfOrigins.z * directionE.y)) / normal.x;
        }
        else
        {
            distanceAlongD = ((differenceOfOrigins.z * directionE.x) - (differenceOfOrigins.x * directionE.z)) / normal.y;
        }
        return originD - distanceAlongD * directionD;
    }
}
