/*
 * Builds and serves a lookup from an integer move code to a face mesh and a rotation angle. The
 * constructor only stores the mesh source, and InitFaceChangeMap must run before
 * GetFaceChangeDirections, which otherwise throws on the null dictionary. Each code is a bit mask
 * of four direction flags, and a fifth flag picks the mesh six slots further on, so the table
 * covers every code from 0 to 31.
 */
using UnityEngine;
using System.Collections.Generic;

public class FourMoverFaceChangeMap
{
    public FourMoverFace faceMeshArray;
    public Dictionary<int, FaceChangeInfo> completedMoveToFaceMap;

    /// <summary>
    /// Four single-bit flags; the constants after them are unions of these, e.g. ZP = XP|XN = 3 and
    /// YZP = XN|YP|YN = 14.
    /// </summary>
    private const int XP = 1;
    private const int XN = 2;
    private const int YP = 4;
    private const int YN = 8;
    private const int ZP = 3;
    private const int XYP = 5;
    private const int XYN = 9;
    private const int XZP = 6;
    private const int XZN = 10;
    private const int XY2P = 12;
    private const int YZP = 14;
    private const int YZN = 13;
    private const int YZ2P = 11;
    private const int XZ2P = 7;
    /// <summary>
    /// Bit above the four flags; OR-ing it in selects faces[arrayElement + 6].
    /// </summary>
    private const int P = 16;

    public FourMoverFaceChangeMap(FourMoverFace meshes)
    {
        faceMeshArray = meshes;
    }

    public void InitFaceChangeMap()
    {
        int XYZP = 15;

        // Repeated calls return here, since a second pass would make Dictionary.Add throw on a
        // duplicate key.
        if (completedMoveToFaceMap != null)
            return;

        completedMoveToFaceMap = new Dictionary<int,FaceChangeInfo>();

        AddEntryToMap(0, 0, 0);

        AddEntryToMap(XP   ,1    ,-90);
        AddEntryToMap(XN   ,1    ,  0);
        AddEntryToMap(YP   ,1    , 90);
        AddEntryToMap(YN   ,1    ,180);

        AddEntryToMap(ZP   ,2    ,0  );
        AddEntryToMap(XYP  ,3    ,90 );
        AddEntryToMap(XYN  ,2    ,-90);
        AddEntryToMap(XZP  ,2    ,90 );   
        AddEntryToMap(XZN  ,3    ,0  );
        AddEntryToMap(XY2P ,2    ,180);
        
        AddEntryToMap(YZP  ,4    ,180);
        AddEntryToMap(YZN  ,4    ,-90);
        AddEntryToMap(YZ2P ,4    ,0  );
        AddEntryToMap(XZ2P ,4    ,90 );    

        AddEntryToMap(XYZP ,5    ,0  );
    }

    /// <summary>
    /// The highest arrayElement passed is 5, so faces needs at least 12 entries.
    /// </summary>
    void AddEntryToMap(int move, int arrayElement, float angle)
    {
        completedMoveToFaceMap.Add(move      , new FaceChangeInfo(faceMeshArray.faces[arrayElement], angle));
        completedMoveToFaceMap.Add(move | P  , new FaceChangeInfo(faceMeshArray.faces[arrayElement + 6], angle));
    }

    public FaceChangeInfo GetFaceChangeDirections(int move)
    {
        FaceChangeInfo selectedInfo = null;

        // Codes outside 0–31 are logged and give null, so callers must handle null.
        if (!completedMoveToFaceMap.TryGetValue(move, out selectedInfo))
            Debug.Log("Move not registerd");
        

        return selectedInfo;
    }

    public class FaceChangeInfo
    {
        public UnityEngine.Mesh faceMesh;
        public float angleToRotate;

        public FaceChangeInfo(UnityEngine.Mesh face, float angle)
        {
            faceMesh = face;
            angleToRotate = angle;
        }
    }
}
