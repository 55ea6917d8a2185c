/*
 * Handles a cog that sits in a bottle as a kinematic child and can be knocked out into the pool
 * with physics, then restored. Start records the parent and local position that PutBackToBottle
 * returns it to, so Start has to run before any restore.
 */
using UnityEngine;

public class Cog : MonoBehaviour {

  private Rigidbody _rigidbody;
  public Rigidbody MyRigidbody {
    get {
      if (_rigidbody == null) {
        _rigidbody = GetComponent<Rigidbody>();
      }
      return _rigidbody;
    }
  }

  private Transform _transform;
  public Transform MyTransform {
    get {
      if (_transform == null) {
        _transform = GetComponent<Transform>();
      }
      return _transform;
    }
  }

  private Collider _collider;
  public Collider MyCollider {
    get {
      if (_collider == null) {
        _collider = GetComponent<Collider>();
      }
      return _collider;
    }
  }

  private FloatInColorMachine floatControll;

  // Use this for initialization
  void Start() {
    
    cogOrignalParent = MyTransform.parent;
    cogLocalPositionInBottle = MyTransform.localPosition;
    
    floatControll = GetComponent<FloatInColorMachine>();
  }

  public void PopOutFromBottle() {
    WinegumScene.Instance.winegumSoundPlayer.Play("GlassCorkOut");
    MyCollider.enabled = true;
    MyRigidbody.isKinematic = false;
    MyRigidbody.useGravity = true;
    MyTransform.parent = null;
    // VelocityChange ignores mass: the cog gains (2, 2, 0) of velocity along its own axes at once.
    MyRigidbody.AddRelativeForce(new Vector3(1, 1, 0) * 2, ForceMode.VelocityChange);
    floatControll.enabled = true;
  }

  private Transform cogOrignalParent;
  private Vector3 cogLocalPositionInBottle;
  public void PutBackToBottle() {
    MyCollider.enabled = false;
    floatControll.enabled = false;
    MyTransform.parent = cogOrignalParent;
    // Scale is reset because ColorBottle.RemoveCog shrinks it to zero; the parent is set first
    // because localPosition is relative to it.
    MyTransform.localScale = Vector3.one;
    MyTransform.localPosition = cogLocalPositionInBottle;
    MyTransform.localRotation = Quaternion.identity;
    MyRigidbody.useGravity = false;
    MyRigidbody.isKinematic = true;
  }


}
