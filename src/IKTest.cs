using UnityEngine;
/// <summary>
/// Turns the head toward a camera during the animator's IK pass.
/// </summary>
public class IKTest : MonoBehaviour
{
        protected Animator animator;
  
        public bool ikActive;
 
        public Transform transformCam;
     
        private Transform  head;
    void Awake()
    {
        animator = GetComponent<Animator>();
        // GetBoneTransform returns null on a non-humanoid rig, so head would be null.
        head= animator.GetBoneTransform(HumanBodyBones.Head);

    }
    /// <summary>
    /// Defining OnAnimatorMove hands root motion to this script; the body is not moved here.
    /// </summary>
    private void OnAnimatorMove()
    {
    }
    void OnAnimatorIK(int layerIndex)
    {
        print("IK");
        if (animator)
        {
            // Set the Look target position, if one has been assigned
            if (ikActive)
            {    
               // Runs only when an animator layer has IK Pass enabled, since Unity calls
               // OnAnimatorIK only then.
               head.LookAt(transformCam);
               // IK goals count only when set in the IK pass.
               animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
               animator.SetIKPosition(AvatarIKGoal.LeftHand,transformCam.position);
            }  
        }
    }
}
