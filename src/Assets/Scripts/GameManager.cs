/*
 * Builds and updates a Unity scene from decoded UDP frames. Each frame, Update takes the datagram
 * list that UDPReceive is not filling and dispatches each datagram on its first byte. It then
 * clears that list and toggles UDPReceive.flipFlop so the two sides swap lists. Create frames
 * build a GameObject, tag it and, for fixture types, store a wrapper in one of four lists at the
 * index the frame carries. Later data frames find the wrapper by that index and pass it the shared
 * IxdeviaDataProcessor, whose array and cursor are reset for each datagram.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// One decoder is reused for every datagram, so its array and cursor always belong to the
    /// datagram Update is handling at that moment.
    /// </summary>
    private IxdeviaDataProcessor ixdeviaDataProcessor = new IxdeviaDataProcessor();
    /// <summary>
    /// These four lists are indexed by the INDEX field of a create frame, not by insertion order,
    /// so they can hold null gaps; each lookup in Update checks both Count and null.
    /// </summary>
    private List<ObjectSimple> objectSimpleList = new List<ObjectSimple>();
    private List<ObjectSimpleFadeOut> objectSimpleFadeOutList = new List<ObjectSimpleFadeOut>();
    private List<ObjectComplex> objectComplexList = new List<ObjectComplex>();
    private List<ObjectMatrix> objectMatrixList = new List<ObjectMatrix>();
    /// <summary>
    /// Open dummy groups, innermost on top; other objects created while one is open are parented to
    /// the top one.
    /// </summary>
    private Stack<GameObject> dummyObjects = new Stack<GameObject>();
    private VisualizerGlobals vg = new VisualizerGlobals();

    /// <summary>
    /// Grows the list with nulls until position is valid, then stores obj there and replaces any
    /// earlier entry; with Count 2 and position 5 it adds four nulls (indices 2 to 5) and then sets
    /// index 5.
    /// </summary>
    private void AddToList(System.Collections.IList list, int position, ObjectBase obj)
    {
        while (list.Count <= position)
        {
            list.Add(null);
        }
        list[position] = obj;
    }


    private void Start()
    {
        vg.LoadObjects();

        IxdeviaSave save = SingletonBehaviour<SaveController>.Instance.LoadValues();

        // LoadValues returns null when no save exists, so fog then falls back to 0.5.
        vg.FogLevel = save != null ? save.FogLevel : 0.5f;
    }

    public void UpdateFogLevel(float value)
    {
        vg.FogLevel = value;
    }

    private void Update()
    {
        int index = 0;
        List<List<byte>> data;
        byte flag = 0;

        UDPReceive udpScript = gameObject.GetComponent<UDPReceive>();

        // The receiver thread appends to arrayFlip while flipFlop is true and to arrayFlop
        // otherwise, so this picks the list that is not being filled.
        if (udpScript.flipFlop)
        {
            data = udpScript.arrayFlop;
        }
        else
        {
            data = udpScript.arrayFlip;
        }

        foreach (List<byte> receivedByteArray in data)
        {
            if (receivedByteArray.Count > 0)
            {
                ixdeviaDataProcessor.array = receivedByteArray;
                // Offset 0 of every datagram is the frame type, so the cursor restarts there for
                // each one.
                ixdeviaDataProcessor.ResetTo(0);

                flag = ixdeviaDataProcessor.ReadByte();

                switch (flag)
                {
                    case 42: // F00x2A -------------------------------------------------------------------------------
                             // Received DeleteAllObjects frame
                        this.DeleteAll();
                        break;
                    case 43: // F00x2B -------------------------------------------------------------------------------
                             // Received NewObject frame
                        this.CreateObject();
                        break;
                    case 49: // F00x31
                             // Received ObjectSimple frame
                        index = ixdeviaDataProcessor.ReadUnsignedSmallInteger();
                        if (objectSimpleList.Count > index && objectSimpleList[index] != null)
                        {
                            objectSimpleList[index].ReadData(ixdeviaDataProcessor);
                        }
                        if (objectSimpleFadeOutList.Count > index && objectSimpleFadeOutList[index] != null)
                        {
                            objectSimpleFadeOutList[index].ReadData(ixdeviaDataProcessor);
                        }
                        break;
                    case 50: // F00x32
                             // Received DataComplex frame
                        index = ixdeviaDataProcessor.ReadUnsignedSmallInteger();
                        if (objectComplexList.Count > index && objectComplexList[index] != null)
                        {
                            objectComplexList[index].ReadData(ixdeviaDataProcessor);
                        }
                        break;
                    case 51: // F00x33
                             // Received ObjectMatrix frame
                        index = ixdeviaDataProcessor.ReadUnsignedSmallInteger();
                        if (objectMatrixList.Count > index && objectMatrixList[index] != null)
                        {
                            objectMatrixList[index].ReadData(ixdeviaDataProcessor);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        // The list must be emptied before the toggle, because the receiver starts appending to it
        // again once flipFlop changes.
        data.Clear();

        udpScript.flipFlop = !udpScript.flipFlop;

        // Runs every frame, not only when data arrives, so falling colors keep stepping toward
        // their targets between frames.
        foreach (ObjectSimpleFadeOut objFO in objectSimpleFadeOutList)
        {
            if (objFO != null)
                objFO.ProcessColors();
        }
    }

    /// <summary>
    /// Destroys the objects found with the Ixdevia tag, then forgets all wrappers, vg.fogLights and
    /// open dummy groups, so indices from later create frames start fresh.
    /// </summary>
    private void DeleteAll()
    {
        GameObject[] objectsToDelete = GameObject.FindObjectsOfType<GameObject>();

        foreach (GameObject o in objectsToDelete)
        {
            if (o.tag == "Ixdevia")
            {
                Destroy(o);
            }
        }

        objectSimpleList.Clear();
        objectSimpleFadeOutList.Clear();
        objectComplexList.Clear();
        objectMatrixList.Clear();
        vg.fogLights.Clear();
        dummyObjects.Clear();
    }

    private void CreateObject()
    {
        GameObject o = null;

        // Offset 0 is the frame type Update already read; the header starts at offset 1 and the
        // instance id is read only to move past it.
        ixdeviaDataProcessor.ResetTo(1);

        ixdeviaDataProcessor.ReadUnsignedInteger();                 //1-4 - InstanceID
        int INDEX = ixdeviaDataProcessor.ReadUnsignedInteger();   //5-8 - Index
        byte FLAG = ixdeviaDataProcessor.ReadByte();              //   9 - Flag que contém a informação do tipo de objeto

        // Sizes and positions are divided by 10000 below and rotations by 10, so 25000 becomes 2.5
        // units and 900 becomes 90 degrees.
        int SIZEX = ixdeviaDataProcessor.ReadSignedInteger();     //10-13 - ScaleX
        int SIZEY = ixdeviaDataProcessor.ReadSignedInteger();     //14-17 - ScaleY
        int SIZEZ = ixdeviaDataProcessor.ReadSignedInteger();     //18-21 - ScaleZ
        // X is negated on read, which mirrors the X axis for every position built from this frame.
        int COORDX = -ixdeviaDataProcessor.ReadSignedInteger();     //22-25 - LocationX
        int COORDY = ixdeviaDataProcessor.ReadSignedInteger();    //26-29 - LocationY
        int COORDZ = ixdeviaDataProcessor.ReadSignedInteger();    //30-33 - LocationZ
        int ROTX = ixdeviaDataProcessor.ReadSignedSmallInteger(); //34-35 - RotationX
        int ROTY = ixdeviaDataProcessor.ReadSignedSmallInteger(); //36-37 - RotationY
        int ROTZ = ixdeviaDataProcessor.ReadSignedSmallInteger(); //38-39 - RotationZ
        byte COLORR = ixdeviaDataProcessor.ReadByte();            //40     - Color R
        byte COLORG = ixdeviaDataProcessor.ReadByte();            //41     - Color G
        byte COLORB = ixdeviaDataProcessor.ReadByte();            //42     - Color B
        // Every reserved field is read for every type, so the cursor layout stays fixed; the
        // fixture constructors below take the values they need.
        byte RESERVED1 = ixdeviaDataProcessor.ReadByte();         //43     - Reserved Byte 1
        byte RESERVED2 = ixdeviaDataProcessor.ReadByte();         //44     - Reserved Byte 2
        int RESERVED3 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();    //45-46  - Reserved Integer 3
        int RESERVED4 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();    //47-48  - Reserved Integer 4
        int RESERVED5 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();    //49-50  - Reserved Integer 5
        int RESERVED6 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();    //51-52  - Reserved Integer 6
        int RESERVED7 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();    //53-54  - Reserved Integer 7
        int RESERVED8 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();    //55-56  - Reserved Integer 8
        int RESERVED9 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();    //57-58  - Reserved Integer 9
        // Only the plain primitives set this, so only they take their material color from the
        // frame.
        bool hasColor = false;

        switch (FLAG)
        {
            // Dummy: an empty group that stays at the origin until its Dummy End moves it. Scale
            // is forced to 1 and rotation to none, so the group adds none of its own to its
            // children.
            case 68:                                // Dummy
                o = new GameObject();
                dummyObjects.Push(o);
                // Redefine default sizes and rotations
                SIZEX = 10000;
                SIZEY = 10000;
                SIZEZ = 10000;
                ROTX = 0;
                ROTY = 0;
                ROTZ = 0;
                break;
            // Dummy End pops the innermost group and moves it, with its children, to this frame's
            // coordinates. The common block below then gives the group this frame's scale and
            // rotation and nests it in the next outer group, if one is open. With no open group, o
            // stays null and nothing happens.
            case 69:                                // Dummy End
                if (dummyObjects.Count > 0)
                {
                    o = dummyObjects.Pop();
                    o.transform.position = new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f);
                }
                break;
            case 85:                                // Cube
                o = Instantiate(vg.objPrimitive[ObjectsPrimitive.Cube], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                hasColor = true;
                break;
            case 89:                                // Cylinder
                o = Instantiate(vg.objPrimitive[ObjectsPrimitive.Cylinder], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                // Cylinder height scale is halved: SIZEY 20000 becomes 10000, a Y scale of 1.0.
                SIZEY = (int)(SIZEY * 0.5);
                hasColor = true;
                break;
            case 79:                                // Cone
                o = Instantiate(vg.objPrimitive[ObjectsPrimitive.Cone], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                hasColor = true;
                break;
            case 83:                                // Sphere
                o = Instantiate(vg.objPrimitive[ObjectsPrimitive.Sphere], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                hasColor = true;
                break;
            case 70:                                // Pyramid
                o = Instantiate(vg.objPrimitive[ObjectsPrimitive.Pyramid], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                hasColor = true;
                break;
            case 77:                                // Movinghead
                o = Instantiate(vg.objFixtures[ObjectsFixture.Movinghead1], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                FixtureMovingHead fmh = new FixtureMovingHead(o, vg, RESERVED1, RESERVED2);
                this.AddToList(objectComplexList, INDEX, fmh);
                break;
            case 73:                                // Scan
                o = Instantiate(vg.objFixtures[ObjectsFixture.Scan1], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                FixtureScan fsc = new FixtureScan(o, vg, RESERVED1, RESERVED2);
                this.AddToList(objectComplexList, INDEX, fsc);
                // Adds 1800 tenths of a degree to the value that drives the Y-axis turn below,
                // turning a scan a further 180 degrees about Y.
                ROTZ += 1800;
                break;
            case 78:                                // Matrix (LED Panel)
                // Panel types are built at the origin and their wrapper is constructed there; only
                // then is the object moved to the frame position. RESERVED5 and RESERVED6 become
                // true for any nonzero value.
                o = Instantiate(vg.objFixtures[ObjectsFixture.Panel1], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
                FixturePanel fmp = new FixturePanel(o, vg, RESERVED3, RESERVED4, RESERVED5 > 0, RESERVED6 > 0);
                o.transform.position = new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f);
                this.AddToList(objectMatrixList, INDEX, fmp);
                break;
            case 74:                                // Matrix (Panel on Z)
                o = Instantiate(vg.objFixtures[ObjectsFixture.PanelZ1], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
                FixturePanelZ fmpz = new FixturePanelZ(o, vg, RESERVED3, RESERVED4, RESERVED5 > 0, RESERVED6 > 0, RESERVED7);
                o.transform.position = new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f);
                this.AddToList(objectMatrixList, INDEX, fmpz);
                break;
            case 72:                                // Matrix Motorized (Panel on Z)
                o = Instantiate(vg.objFixtures[ObjectsFixture.MovingPanel1], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
                FixtureMovingPanel fmopn = new FixtureMovingPanel(o, vg, RESERVED3, RESERVED4, RESERVED5 > 0, RESERVED6 > 0);
                o.transform.position = new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f);
                this.AddToList(objectMatrixList, INDEX, fmopn);
                break;
            case 80:                                // LEDRound
                o = Instantiate(vg.objFixtures[ObjectsFixture.LEDRound1], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                FixtureLEDRound fledr = new FixtureLEDRound(o, vg, RESERVED1, RESERVED2);
                this.AddToList(objectSimpleList, INDEX, fledr);
                break;
            case 82:                                // Ribalta
                o = Instantiate(vg.objFixtures[ObjectsFixture.Ribalta1], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                // Ribalta is registered with the matrix wrappers, and casting RESERVED8 and
                // RESERVED9 to byte keeps their low 8 bits.
                FixtureRibalta frib = new FixtureRibalta(o, vg, RESERVED3, RESERVED4, RESERVED5 > 0, RESERVED6 > 0, RESERVED7, (byte)RESERVED8, (byte)RESERVED9);
                // This turn comes before the frame rotations below, which are then applied on top
                // of it.
                o.transform.Rotate(180, 180, 0);
                this.AddToList(objectMatrixList, INDEX, frib);
                break;
            case 84:                                // LEDRect
                o = Instantiate(vg.objFixtures[ObjectsFixture.LEDRect1], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                FixtureLEDRect fledt = new FixtureLEDRect(o, vg, RESERVED1, RESERVED2);
                this.AddToList(objectSimpleList, INDEX, fledt);
                break;
            case 67:                                // LedRound Ext (All Attributes)
                o = Instantiate(vg.objFixtures[ObjectsFixture.LEDRound2], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                FixtureLEDRoundExt fledrx = new FixtureLEDRoundExt(o, vg, RESERVED1, RESERVED2);
                this.AddToList(objectComplexList, INDEX, fledrx);
                break;
            case 75:                                // LEDRect Ext (All Attributes)
                o = Instantiate(vg.objFixtures[ObjectsFixture.LEDRect2], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                FixtureLEDRectExt fledtx = new FixtureLEDRectExt(o, vg, RESERVED1, RESERVED2);
                this.AddToList(objectComplexList, INDEX, fledtx);
                break;
            case 66:                                // Block
                o = Instantiate(vg.objFixtures[ObjectsFixture.Brut1], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                FixtureBrut fb = new FixtureBrut(o, vg, RESERVED1, RESERVED2, RESERVED3, RESERVED4);
                // Block is the one type whose wrapper goes into the fade-out list, so only it gets
                // the per-frame color stepping in Update.
                this.AddToList(objectSimpleFadeOutList, INDEX, fb);
                break;
            case 88:                                // Custom
                // RESERVED3 is a 1-based index into vg.objHD: 1 selects objHD[0], while 0 or a
                // value past the list leaves o null.
                if (RESERVED3 > 0 && vg.objHD.Count >= RESERVED3)
                    o = Instantiate(vg.objHD[RESERVED3 - 1], new Vector3(COORDX / 10000.0f, COORDY / 10000.0f, COORDZ / 10000.0f), Quaternion.identity);
                break;
        }

        // An unknown flag, an unmatched Dummy End or an invalid Custom index leaves o null, and
        // all of this is skipped.
        if (o != null)
        {
            o.transform.localScale = new Vector3(SIZEX / 10000.0f, SIZEY / 10000.0f, SIZEZ / 10000.0f);

            // Rotations are negated tenths of a degree, applied in the object's local space in a
            // fixed order: the Z value about Y, the Y value about X, then the X value about Z.
            // Reordering them changes the result. With ROTZ 900, the first call turns -90 degrees
            // about Y.
            o.transform.Rotate(0, -ROTZ / 10.0f, 0);
            o.transform.Rotate(-ROTY / 10.0f, 0, 0);
            o.transform.Rotate(0, 0, -ROTX / 10.0f);

            if (dummyObjects.Count > 0)
            {
                o.transform.parent = dummyObjects.Peek().transform;
            }

            if (hasColor)
            {
                //Need to force object instance for single primitives because it's shared (used as resources)
                o.GetComponentInChildren<MeshRenderer>().material.color = new Color32(COLORR, COLORG, COLORB, 255);
            }

            // DeleteAll finds objects by this tag, so an object created without it would outlive a
            // delete frame.
            o.tag = "Ixdevia";
        }
    }
}
