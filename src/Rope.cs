/*
 * Collects the rigidbodies of the children after the first as rope pieces, weights each by its
 * position along the rope, and records their starting transforms. ActivateRope makes every piece
 * dynamic once. LevelReset, unless useLevelReset is off, makes them kinematic again and restores
 * the recorded transforms.
 */
using UnityEngine;

public class Rope : MonoBehaviour
{
    public Rigidbody[] ropePieces;
    public bool activated;
    public Vector2 minMaxPiecesMass;
    public AnimationCurve massCurve;
    public TransformInfo[] ropePiecesInfo;
    public bool useLevelReset = true;

    void Start()
    {
        // Child 0 is skipped, so the array holds one fewer than the child count.
        ropePieces = new Rigidbody[transform.childCount-1];
        for (int i = 1; i < transform.childCount; i++)
        {
            ropePieces[i-1] = transform.GetChild(i).GetComponent<Rigidbody>();
        }
        ConfigureRopeMass();

        ropePiecesInfo = new TransformInfo[ropePieces.Length];
        for (int i = 0; i < ropePieces.Length; i++)
        {
            ropePiecesInfo[i] = new TransformInfo(ropePieces[i].transform);
        }
    }
    public void LevelReset()
    {
        if (useLevelReset)
        {
            activated = false;
            for (int i = 0; i < ropePieces.Length; i++)
            {
                ropePieces[i].isKinematic = true;
                ropePiecesInfo[i].Apply(ropePieces[i].transform);
            }
        }
    }

    void ConfigureRopeMass()
    {
        for (int i = 0; i < ropePieces.Length; i++)
        {
            // The curve is sampled at i/Length, so with 4 pieces t is 0, 0.25, 0.5 and 0.75 and
            // never 1. The clamped value picks a mass between x and y.
            ropePieces[i].mass = (Mathf.Lerp(minMaxPiecesMass.x, minMaxPiecesMass.y, Mathf.Clamp01(massCurve.Evaluate((float)i / (float)ropePieces.Length))));
        }
    }

    public void ActivateRope()
    {
        if (!activated)
        {
            activated = true;
            for (int i = 0; i < ropePieces.Length; i++)
            {
                ropePieces[i].isKinematic = false;
            }
        }
    }
}
