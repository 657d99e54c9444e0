/*
 * Dents a car's visible meshes, mesh colliders and child transforms when it is hit, and eases them
 * back to shape while repair is set. Awake gathers the parts, either from the optional lists or
 * from all children. It snapshots their original vertices, positions and angles and measures the
 * car's size. The snapshots are the limit that every dent is capped against and the target that
 * every repair moves toward. OnCollisionEnter averages the contacts into one force and centre and
 * deforms the parts near it, while OnCollisionStay drives scratch volume and sparks for sliding
 * contacts. Damage and repair index the snapshot arrays by the same part order that Awake set up.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class IRDSCarDamage : MonoBehaviour
{
    /// <summary>
    /// While true, Update moves every part a step toward its snapshot each frame, and it sets this
    /// back to false once meshes, colliders and transforms have all reached their snapshots.
    /// </summary>
    public bool repair;
    /// <summary>
    /// Largest distance a vertex or transform may move from its snapshot; for vertices a value of
    /// zero or less turns the cap off, but transforms are always compared against it.
    /// </summary>
    public float maxMoveDelta = 1.0f;
    /// <summary>
    /// Length of one random offset that OnMeshForce adds to every vertex it dents in a call, so all
    /// dented vertices of a mesh shift the same way.
    /// </summary>
    public float maxNoiseDeform = 0.05f;
    /// <summary>
    /// Lower bound of the contact factor: a contact whose normal lies along the car's up axis gives
    /// 1 - 1 = 0, which is raised to this value, so a hit from directly above or below counts at
    /// 0.1 of full force.
    /// </summary>
    public float yForceDamp = 0.1f;
    /// <summary>
    /// Radius, in the part's local space, inside which a hit moves vertices or transforms; the
    /// effect falls off linearly from full at distance 0 to none at the radius.
    /// </summary>
    public float demolutionRange = 0.5f;
    /// <summary>
    /// Cap on the length of the Euler angle change from the snapshot, in degrees.
    /// </summary>
    public float maxRotationDelta = 0.1f;
    /// <summary>
    /// The averaged collision force must be longer than this before any part is dented; the crash
    /// sound has its own separate threshold.
    /// </summary>
    public float minForce = 0f;
    /// <summary>
    /// Fraction of the remaining distance closed per repair frame, and also the distance under
    /// which a part snaps exactly back to its snapshot.
    /// </summary>
    public float repairDelta = 0.05f;
    /// <summary>
    /// When set, the meshes to dent are taken from the children of this transform instead of from
    /// this object's children.
    /// </summary>
    public Transform optionalMeshList = null;
    /// <summary>
    /// When non-empty, these colliders are used instead of every MeshCollider under this object.
    /// </summary>
    public MeshCollider[] optionalColliderList;
    /// <summary>
    /// When non-empty, these transforms are moved instead of every child transform.
    /// </summary>
    public Transform[] optionalTransformList;
    private MeshFilter[] meshFilters;
    private float carWidth;
    private float carHeight;
    private float carLength;
    /// <summary>
    /// Minimum time in seconds that must pass before OnCollisionEnter resets damageTimer while
    /// damage is disabled.
    /// </summary>
    private readonly float damageDelay = 0.5f;
    private bool playCrashSound = true;
    private float damageTimer;
    /// <summary>
    /// Template that is cloned for each spark burst; Awake replaces it with an emitter under the
    /// skidmarks object whose name contains "Sparks", taking the last match it finds.
    /// </summary>
    public ParticleEmitter sparksEmitter = null;
    /// <summary>
    /// Squared speed divided by this gives a burst's maxSize; for example, a squared speed of 100
    /// gives 0.02, clamped to the range 0.001 to maxMaxSize.
    /// </summary>
    public float maxParticleSizeFactor = 5000f;
    public float maxParticleEnergyFactor = 5000f;
    public float maxMaxEnergy = 0.75f;
    public float maxMaxSize = 0.1f;
    /// <summary>
    /// Minimum number of seconds between two spark bursts; lastSparksTime holds the time of the
    /// latest burst.
    /// </summary>
    public float sparksTime = 0.1f;
    public float lastSparksTime = 0;
    public bool disableDamage = false;
    private MeshCollider[] colliders;
    private Transform[] transforms;
    /// <summary>
    /// Snapshots taken in Awake, one per part and in the same order as meshFilters, colliders and
    /// transforms.
    /// </summary>
    private MeshVertices[] originalMeshes;
    private MeshVertices[] originalColliderMeshes;
    private Vector3[] originalPositions;
    private Vector3[] originalAngles;
    private Transform myTransform;
    private IRDSSoundController soundController;
    private bool damageBlocked;

    public bool GetRepair()
    {
        return repair;
    }

    public void SetRepair(bool Value)
    {
        repair = Value;
    }

    public float GetMaxMoveDelta()
    {
        return maxMoveDelta;
    }

    public void SetMaxMoveDelta(float Value)
    {
        maxMoveDelta = Value;
    }

    public float GetMaxNoiseDeform()
    {
        return maxNoiseDeform;
    }

    public void SetMaxNoiseDeform(float Value)
    {
        maxNoiseDeform = Value;
    }

    public float GetYForceDamp()
    {
        return yForceDamp;
    }

    public void SetYForceDamp(float Value)
    {
        yForceDamp = Value;
    }

    public float GetDemolutionRange()
    {
        return demolutionRange;
    }

    public void SetDemolutionRange(float Value)
    {
        demolutionRange = Value;
    }

    public float GetMaxRotationDelta()
    {
        return maxRotationDelta;
    }

    public void SetMaxRotationDelta(float Value)
    {
        maxRotationDelta = Value;
    }

    public float GetMinForce()
    {
        return minForce;
    }

    public void SetMinForce(float Value)
    {
        minForce = Value;
    }

    public float GetRepairDelta()
    {
        return repairDelta;
    }

    public void SetRepairDelta(float Value)
    {
        repairDelta = Value;
    }

    public Transform GetOptionalMeshList()
    {
        return optionalMeshList;
    }

    public void SetOptionalMeshList(Transform Value)
    {
        optionalMeshList = Value;
    }

    public MeshCollider[] GetOptionalColliderList()
    {
        return optionalColliderList;
    }

    public void SetOptionalColliderList(MeshCollider[] Value)
    {
        optionalColliderList = Value;
    }

    public Transform[] GetOptionalTransformList()
    {
        return optionalTransformList;
    }

    public void SetOptionalTransformList(Transform[] Value)
    {
        optionalTransformList = Value;
    }

    void Awake()
    {
        IRDSSkidmarks skidmarks = FindObjectOfType(typeof(IRDSSkidmarks)) as IRDSSkidmarks;
        if (skidmarks)
        {
            ParticleEmitter[] particleList = skidmarks.GetComponentsInChildren<ParticleEmitter>();
            foreach (ParticleEmitter particle in particleList)
            {
                if (particle.name.Contains("Sparks"))
                {
                    sparksEmitter = particle;
                }

            }
        }
        myTransform = transform;
        soundController = myTransform.root.GetComponent<IRDSSoundController>();
        // The size is measured first, because OnTransformForce clamps part positions to half of
        // it.
        carSize();
        if (optionalMeshList != null)
        {
            meshFilters = optionalMeshList.GetComponentsInChildren<MeshFilter>();
        }
        else
        {
            meshFilters = GetComponentsInChildren<MeshFilter>();
        }
        originalMeshes = new MeshVertices[meshFilters.Length];
        for (int i = 0; i < meshFilters.Length; i++)
        {
            originalMeshes[i] = new MeshVertices();
            // Reading mesh gives each filter its own mesh instance, so dents change this car only
            // and not the shared asset.
            originalMeshes[i].vertices = meshFilters[i].mesh.vertices;
        }

        if (optionalColliderList.Length > 0)
        {
            colliders = optionalColliderList;
        }
        else
        {
            colliders = GetComponentsInChildren<MeshCollider>();
        }
        originalColliderMeshes = new MeshVertices[colliders.Length];
        for (int i = 0; i < colliders.Length; i++)
        {
            originalColliderMeshes[i] = new MeshVertices();
            // The collider vertices are copied from sharedMesh; the mesh itself is kept as well,
            // so that later copies can be told apart from it.
            originalColliderMeshes[i].vertices = colliders[i].sharedMesh.vertices;
            originalColliderMeshes[i].mesh = colliders[i].sharedMesh;
        }

        if (optionalTransformList.Length > 0)
        {
            transforms = optionalTransformList;
        }
        else
        {
            // With no list given every child part is taken, but not the car's own transform, which
            // the physics moves.
            transforms = System.Array.FindAll(GetComponentsInChildren<Transform>(), t => t != myTransform);
        }
        originalPositions = new Vector3[transforms.Length];
        originalAngles = new Vector3[transforms.Length];
        // Null entries are skipped and keep zero snapshots.
        for (int i = 0; i < transforms.Length; i++)
        {
            if (transforms[i])
            {
                originalPositions[i] = transforms[i].localPosition;
                originalAngles[i] = transforms[i].localEulerAngles;
                // Angles over 180 are kept negative, as OnTransformForce and onTransformRepair
                // read the part's current angles.
                if (originalAngles[i].x > 180)
                    originalAngles[i].x += -360;
                if (originalAngles[i].y > 180)
                    originalAngles[i].y += -360;
                if (originalAngles[i].z > 180)
                    originalAngles[i].z += -360;
            }
        }
    }

    void Update()
    {
        damageTimer += Time.deltaTime;
        // Nothing happens while the game is paused.
        if (Time.timeScale != 0)
        {
            // Scratch volume fades by 0.1 each frame, while OnCollisionStay adds 0.11 for each
            // sliding contact, so the scratch sound dies away once contact ends.
            soundController.scratchVolume -= 0.1f;

            if (repair)
            {
                bool dent = false;
                bool colliderDent = false;
                bool transformDent = false;
                for (int i = 0; i < meshFilters.Length; i++)
                {
                    bool repaired = onMeshRepair(meshFilters[i].mesh, meshFilters[i].transform, originalMeshes[i].vertices);
                    if (repaired)
                    {
                        dent = true;
                    }
                }

                for (int i = 0; i < colliders.Length; i++)
                {
                    // A new mesh is built from the collider's current data and assigned back, so
                    // that the collider takes up the changed shape.
                    Mesh colliderMesh = new Mesh();
                    colliderMesh.vertices = colliders[i].sharedMesh.vertices;
                    colliderMesh.triangles = colliders[i].sharedMesh.triangles;

                    bool repaired = onMeshRepair(colliderMesh, colliders[i].transform, originalColliderMeshes[i].vertices);
                    if (repaired)
                    {
                        colliderDent = true;
                    }
                    // Each replaced mesh was built here and is destroyed; the original asset stays.
                    if (colliders[i].sharedMesh != originalColliderMeshes[i].mesh)
                        Destroy(colliders[i].sharedMesh);
                    colliders[i].sharedMesh = colliderMesh;
                }

                for (int i = 0; i < transforms.Length; i++)
                {
                    bool repaired = onTransformRepair(transforms[i], originalPositions[i], originalAngles[i]);
                    if (repaired)
                    {
                        transformDent = true;
                    }
                }

                // Repair stops only when no mesh, collider or transform reported any remaining
                // distance in this frame.
                if (!dent && !colliderDent && !transformDent)
                {
                    repair = false;
                }
            }
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if (Time.timeScale != 0 && collision.contacts.Length > 0)
        {
            Vector3 combinedVelocity = Vector3.zero;
            foreach (ContactPoint contact in collision.contacts)
            {
                Collider otherCollider = contact.otherCollider;
                Collider thisCollider = contact.thisCollider;
                // Contacts involving wheel colliders are ignored, so the wheels touching the road
                // make no scratches.
                if (otherCollider.GetType() != typeof(WheelCollider) && thisCollider.GetType() != typeof(WheelCollider))
                {
                    // Each contact takes its own relative velocity.
                    combinedVelocity = thisCollider.attachedRigidbody.GetPointVelocity(contact.point);
                    if (contact.otherCollider && contact.otherCollider.attachedRigidbody)
                    {
                        combinedVelocity -= contact.otherCollider.attachedRigidbody.GetPointVelocity(contact.point);
                    }
                    // The value is 1 minus the absolute cosine between the velocity and the
                    // normal: about 1 for sliding along a surface and about 0 for a head-on
                    // approach.
                    float normalForce = 1 - Mathf.Abs(Vector3.Dot(combinedVelocity.normalized, contact.normal));
                    float sqrSpeed = combinedVelocity.sqrMagnitude;
                    // Sparks and scratch sound need mostly sliding motion and a speed above the
                    // square root of 3, about 1.73 units per second.
                    if (Mathf.Abs(normalForce) > 0.5f && sqrSpeed > 3f)
                    {
                        soundController.scratchVolume += 0.11f;
                        if (Time.time - lastSparksTime > sparksTime)
                        {
                            // The sparks are aimed against the relative velocity, so they trail
                            // behind the sliding motion.
                            Quaternion sparkRotation = Quaternion.FromToRotation(Vector3.forward, -combinedVelocity.normalized);
                            Vector3 sparkPosition = contact.point;
                            Transform sparks = Instantiate(sparksEmitter.transform, sparkPosition, sparkRotation) as Transform;
                            sparks.particleEmitter.maxSize = Mathf.Clamp(sqrSpeed / maxParticleSizeFactor, 0.001f, maxMaxSize);
                            sparks.particleEmitter.maxEnergy = Mathf.Clamp(sqrSpeed / maxParticleEnergyFactor, 0.001f, maxMaxEnergy);
                            // Each axis of spread shrinks as the contact normal lines up with that
                            // car axis. For a side hit with the normal along right, x is 0 and y
                            // is up to 5, while z grows with squared speed / 1000, clamped up to
                            // 10.
                            sparks.particleEmitter.rndVelocity = new Vector3((1 - Mathf.Abs(Vector3.Dot(myTransform.right, contact.normal))) * 3, (1 - Mathf.Abs(Vector3.Dot(myTransform.up, contact.normal))) * 5, Mathf.Clamp(sqrSpeed / 1000, 0.001f, 10));
                            sparks.particleEmitter.emit = true;
                            lastSparksTime = Time.time;
                        }
                    }
                }
            }
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (!disableDamage)
        {
            if (Time.timeScale != 0 && collision.contacts.Length > 0)
            {
                Vector3 collisionForce = Vector3.zero;
                Vector3 massCenter = Vector3.zero;
                Vector3 combinedVelocity = Vector3.zero;
                Vector3 relativeVelocity;
                int contacts = 0;
                foreach (ContactPoint contact in collision.contacts)
                {
                    Collider otherCollider = contact.otherCollider;
                    Collider thisCollider = contact.thisCollider;
                    // The collision-wide relative velocity is the same for every contact, so each
                    // counted contact adds the same share of it.
                    relativeVelocity = collision.relativeVelocity;
                    if (otherCollider.GetType() != typeof(WheelCollider) && thisCollider.GetType() != typeof(WheelCollider))
                    {
                        combinedVelocity = thisCollider.attachedRigidbody.GetPointVelocity(contact.point);
                        if (contact.otherCollider && contact.otherCollider.attachedRigidbody)
                        {
                            combinedVelocity -= contact.otherCollider.attachedRigidbody.GetPointVelocity(contact.point);
                        }
                        // Unlike OnCollisionStay, this is the signed cosine itself, not 1 minus
                        // its absolute value.
                        float normalForce = Vector3.Dot(combinedVelocity.normalized, contact.normal);
                        float contactFactor = Mathf.Clamp(1 - Mathf.Abs(Vector3.Dot(myTransform.up, contact.normal)), yForceDamp, 1.0f);
                        // Trace of one contact with relative velocity (10,0,0), factor 1 and
                        // cosine 0.5: the force becomes (2,0,0) and the centre becomes the contact
                        // point.
                        collisionForce += relativeVelocity * contactFactor * 0.2f;
                        massCenter += contact.point;
                        contacts++;
                        // A contact whose velocity points at most slightly into the normal is
                        // counted twice. In the trace above with cosine below 0.1, 0.01 × (10,0,0)
                        // is added, giving (2.1,0,0) over 2 contacts, which is (1.05,0,0) after
                        // averaging.
                        if (normalForce < 0.1f)
                        {
                            collisionForce += combinedVelocity * contactFactor * 0.01f;
                            massCenter += contact.point;
                            contacts++;
                        }
                    }
                }
                // Force and centre are averaged over every counted contact, including the double
                // counts.
                collisionForce /= contacts;
                massCenter /= contacts;

                if (collisionForce.sqrMagnitude > minForce * minForce)
                {
                    for (int i = 0; i < meshFilters.Length; i++)
                    {
                        OnMeshForce(meshFilters[i].mesh, meshFilters[i].transform, massCenter, collisionForce, originalMeshes[i].vertices);
                    }

                    for (int i = 0; i < colliders.Length; i++)
                    {
                        Mesh colliderMesh = new Mesh();
                        colliderMesh.vertices = colliders[i].sharedMesh.vertices;
                        colliderMesh.triangles = colliders[i].sharedMesh.triangles;

                        OnMeshForce(colliderMesh, colliders[i].transform, massCenter, collisionForce, originalColliderMeshes[i].vertices);

                        if (colliders[i].sharedMesh != originalColliderMeshes[i].mesh)
                            Destroy(colliders[i].sharedMesh);
                        colliders[i].sharedMesh = colliderMesh;
                    }

                    for (int i = 0; i < transforms.Length; i++)
                    {
                        // Transforms are given every contact point rather than the averaged
                        // centre, so each part reacts to the contacts that are near it.
                        OnTransformForce(transforms[i], collision.contacts, collisionForce, originalPositions[i], originalAngles[i]);
                    }
                }

                // The crash sound needs a squared averaged force above 1, independent of minForce.
                if (collisionForce.sqrMagnitude > 1 && playCrashSound)
                {
                    CrashSound(collision);
                }
            }
        }
        else
        {
            // While damage is disabled, collisions only restart damageTimer once damageDelay has
            // passed.
            if (damageDelay <= damageTimer)
            {
                damageTimer = 0;
                damageBlocked = false;
            }
        }
    }

    void CrashSound(Collision collInfo)
    {
        if (enabled && collInfo.contacts.Length > 0)
        {
            float volume;
            Vector3 relativeVelocity = collInfo.relativeVelocity;
            // Speed sets the loudness at 0.08 per unit, so a speed of 12.5 or more gives full
            // volume.
            volume = Mathf.Clamp01(relativeVelocity.magnitude * 0.08f);
            // Head-on hits keep the full loudness, while glancing ones are scaled down to as
            // little as 0.3 of it.
            volume *= Mathf.Clamp01(0.3f + Mathf.Abs(Vector3.Dot(collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal)));

            // The volume is mapped into the range 0.5 to 1. For example, speed 5 head-on gives
            // 0.4, then 0.4 × 1, then 0.7.
            volume = volume * 0.5f + 0.5f;
            soundController.Crash(volume);
        }
    }

    public void OnMeshForce(Mesh mesh, Transform thisTransform, Vector3 originPos, Vector3 force, Vector3[] originalVertices)
    {
        Vector3[] vertices;
        Matrix4x4 thisWorldToLocalMatrix;
        Vector3 localOriginPos;
        Vector3 localForce;
        Vector3 offsetVector;
        vertices = mesh.vertices;
        thisWorldToLocalMatrix = thisTransform.worldToLocalMatrix;
        // The contact centre and the force are brought into the mesh's local space, so distances
        // and moves are measured in the same space as the vertices.
        localOriginPos = thisWorldToLocalMatrix.MultiplyPoint3x4(originPos);
        localForce = thisTransform.InverseTransformDirection(force);
        offsetVector = Random.onUnitSphere * maxNoiseDeform;
        for (int i = 0; i < vertices.Length; i++)
        {
            float sqrDistance;
            sqrDistance = (localOriginPos - vertices[i]).sqrMagnitude;
            if (sqrDistance < demolutionRange * demolutionRange)
            {
                // Linear falloff: with a range of 0.5, a vertex 0.2 from the centre gets (0.5 -
                // 0.2) / 0.5 = 0.6 of the local force, plus the shared noise offset.
                vertices[i] += localForce * (demolutionRange - Mathf.Sqrt(sqrDistance)) / demolutionRange + offsetVector;
                Vector3 displacement = vertices[i] - originalVertices[i];
                if (maxMoveDelta > 0)
                {
                    if (displacement.sqrMagnitude > maxMoveDelta * maxMoveDelta)
                    {
                        // The cap reads the snapshot at the same index, so the mesh must still
                        // have the vertex count it had in Awake.
                        vertices[i] = originalVertices[i] + displacement.normalized * maxMoveDelta + offsetVector;
                    }
                }
            }
        }
        mesh.vertices = vertices;
        // Bounds are recalculated so that the changed vertices are covered by the mesh bounds.
        mesh.RecalculateBounds();
    }

    float UsedMass(Collision collision)
    {
        return (collision.rigidbody) ? (GetComponent<Rigidbody>()? ((collision.rigidbody.mass > GetComponent<Rigidbody>().mass) ? collision.rigidbody.mass : GetComponent<Rigidbody>().mass ) : collision.rigidbody.mass) : (GetComponent<Rigidbody>() ? GetComponent<Rigidbody>().mass : 1);
    }

    public void OnTransformForce(Transform thisTransform, ContactPoint[] contacts, Vector3 force, Vector3 orgTransformPosition, Vector3 orgTransformAngle)
    {
        bool forceApply = false;
        if (!forceApply)
        {
            Vector3 localForce;
            Vector3 localOriginPos;
            Vector3 transformPosition;
            Vector3 transformAngle;
            Vector3 positionDisplacement;
            Vector3 angleDisplacement;
            localForce = thisTransform.InverseTransformDirection(force);
            // Each contact within range pushes the part again, so a hit with several nearby
            // contacts moves it several times in one collision.
            foreach (ContactPoint contact in contacts)
            {
                if (contact.thisCollider.GetType() != typeof(WheelCollider))
                {
                    // The distance is taken from the part's own origin, not from its vertices.
                    localOriginPos = thisTransform.InverseTransformPoint(contact.point);
                    if (localOriginPos.magnitude < demolutionRange)
                    {
                        forceApply = true;
                        thisTransform.localPosition += localForce * (demolutionRange - localOriginPos.magnitude) / demolutionRange;
                        // The position is kept within a box of half the car's measured width,
                        // height and length on each side of the parent's origin.
                        float transformX = Mathf.Clamp(thisTransform.localPosition.x, -carWidth / 2, carWidth / 2);
                        float transformY = Mathf.Clamp(thisTransform.localPosition.y, -carHeight / 2, carHeight / 2);
                        float transformZ = Mathf.Clamp(thisTransform.localPosition.z, -carLength / 2, carLength / 2);
                        thisTransform.localPosition = new Vector3(transformX, transformY, transformZ);
                        positionDisplacement = thisTransform.localPosition - orgTransformPosition;
                        if (positionDisplacement.magnitude > maxMoveDelta)
                        {
                            thisTransform.localPosition = orgTransformPosition + positionDisplacement.normalized * maxMoveDelta;
                        }

                        transformAngle = thisTransform.localEulerAngles;
                        // Angles over 180 count as negative, as onTransformRepair reads them, so a
                        // part already turned the negative way is not sent to the positive limit.
                        if (transformAngle.x > 180)
                            transformAngle.x += -360;
                        if (transformAngle.y > 180)
                            transformAngle.y += -360;
                        if (transformAngle.z > 180)
                            transformAngle.z += -360;
                        // The same local force components are added to the angles as degrees, with
                        // the same linear falloff as the position.
                        transformAngle += (localForce) * (demolutionRange - localOriginPos.magnitude) / demolutionRange;
                        thisTransform.localEulerAngles = transformAngle;
                        angleDisplacement = transformAngle - orgTransformAngle;
                        // The rotation cap is measured as the length of the difference between
                        // angle vectors, for example sqrt(0.08² + 0.08²) ≈ 0.113 > 0.1.
                        if (angleDisplacement.magnitude > maxRotationDelta)
                        {
                            thisTransform.localEulerAngles = orgTransformAngle + angleDisplacement.normalized * maxRotationDelta;
                        }
                    }
                }
            }
        }
    }

    public bool onMeshRepair(Mesh mesh, Transform thisTransform, Vector3[] originalVertices)
    {
        bool repaired = false;
        Vector3[] vertices;
        vertices = mesh.vertices;
        for (int i = 0; i < vertices.Length; i++)
        {
            // Slerp on a position vector blends both its direction and its length; with a
            // repairDelta of 0.05, each frame closes about 5% of the gap.
            vertices[i] = Vector3.Slerp(vertices[i], originalVertices[i], repairDelta);
            // A vertex that is already within repairDelta of its snapshot is snapped onto it, so
            // repair ends exactly on the original shape.
            if ((vertices[i] - originalVertices[i]).magnitude > repairDelta)
            {
                repaired = true;
            }
            else
            {
                vertices[i] = originalVertices[i];
            }
        }
        mesh.vertices = vertices;
        mesh.RecalculateBounds();
        return repaired;
    }

    public bool onTransformRepair(Transform thisTransform, Vector3 orgTransformPosition, Vector3 orgTransformAngle)
    {
        bool repaired = false;
        Vector3 transformAngle;
        transformAngle = thisTransform.localEulerAngles;
        if (transformAngle.x > 180)
        {
            transformAngle.x += -360;
        }
        if (transformAngle.y > 180)
        {
            transformAngle.y += -360;
        }
        if (transformAngle.z > 180)
        {
            transformAngle.z += -360;
        }
        // Position and angles are eased separately, each by the same repairDelta fraction.
        thisTransform.localPosition = Vector3.Slerp(thisTransform.localPosition, orgTransformPosition, repairDelta);
        transformAngle = Vector3.Slerp(transformAngle, orgTransformAngle, repairDelta);
        thisTransform.localEulerAngles = transformAngle;
        Vector3 displacePos;
        Vector3 displaceAngle;
        displacePos = thisTransform.localPosition - orgTransformPosition;
        // The angle is compared as set, since reading it back gives 0–360 again.
        displaceAngle = transformAngle - orgTransformAngle;
        // The part counts as still damaged while either position or angle is further than
        // repairDelta from its snapshot; otherwise both are snapped back.
        if (displacePos.magnitude > repairDelta || displaceAngle.magnitude > repairDelta)
        {
            repaired = true;
        }
        else
        {
            thisTransform.localPosition = orgTransformPosition;
            thisTransform.localEulerAngles = orgTransformAngle;
        }
        return repaired;
    }

    void carSize()
    {
        Quaternion rotation;
        Bounds meshSize;

        rotation = myTransform.rotation;
        // The size is measured with the car unrotated so the bounds line up with its own axes; the
        // rotation is restored afterwards.
        myTransform.rotation = Quaternion.identity;
        // The bounds start as a point at the car's position, so that point is always inside the
        // measured size.
        meshSize = new Bounds(myTransform.position, Vector3.zero);

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer rendererComponent in renderers)
        {
            // Renderers using the shader with this name are left out of the measured size.
            if (rendererComponent.material.shader.name != "AngryBots/FX/Multiply")
            {
                meshSize.Encapsulate(rendererComponent.bounds);
            }
        }

        carLength = meshSize.size.z;
        carWidth = meshSize.size.x;
        carHeight = meshSize.size.y;
        myTransform.rotation = rotation;
    }

    private class MeshVertices
    {
        public Vector3[] vertices;
        /// <summary>The collider's mesh at Awake, kept when a dented copy replaces it.</summary>
        public Mesh mesh;
    }
}
