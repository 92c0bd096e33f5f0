using UnityEngine;

public class TEST_LocalToNormalMove : MonoBehaviour
{
  public Transform updateAlong;
  public float     yPos = 0f;
  public Vector3   Normal = new Vector3(1f, 1f, 0f);

  void Update ()
  {
    //  Set rotation from normal.
    transform.localRotation = Quaternion.LookRotation(Normal);
    
    //  Move localy along normal.
    transform.localPosition = transform.up * yPos;
    
    //  Update space for testing.
    updateAlong.position = transform.position;
    // Copies this transform's world pose so another object follows it.
    updateAlong.rotation = transform.rotation;
  }
}
