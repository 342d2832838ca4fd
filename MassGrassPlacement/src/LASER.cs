/*
 * Each frame, casts a ray forward up to the controller's laser range, sizes the attached spotlight
 * from the hit distance, and, when a fire input is released, tries to fix a flotation device to
 * the struck body. A shot that passes every check spawns an anchor and a float under the hit
 * object and points the float's Flotation component at the anchor. It then ties the object to the
 * float with a spring joint, renames and retags the object, spends a round, and reports to the
 * score board and GUI. Each failed check instead shows a caution message and plays the buzzer.
 */
using System;
using UnityEngine;

public class LASER : MonoBehaviour 
{
    /// <summary>
    /// Prefab cloned at the hit point and turned to the surface normal; its first child becomes the
    /// float's target, so it needs at least one child.
    /// </summary>
    public GameObject AnchorObject;
    public GameObject FlotationObject;
    public GameObject PlaceInFolder;

    public string TagList = "Item|Enemy|Transponder|Wreck";
    public int RoundValue = 100;

    public bool UpdateTag = true;

    Light LaserBeam;
    
    // Use this for initialization
    void Start () 
    {
        LaserBeam = gameObject.GetComponent("Light") as Light;
    }

    // Update is called once per frame
    void Update () 
    {
        // Neither aiming nor firing runs until both singletons exist.
        if (DSRV_Controller.Instance && GUI_Driver.Instance)
        {
            RaycastHit hit;

            bool TargetHit = Physics.Raycast(transform.position, transform.forward, out hit, DSRV_Controller.Instance.Settings.LaserRange);

            var TargetDist = hit.distance * .5f;

            // Half the hit distance, clamped from 1 to half the range: with range 100, a hit at 30
            // gives 15 degrees, and a miss (distance 0) gives the floor of 1.
            LaserBeam.spotAngle = Mathf.Clamp(TargetDist, 1, DSRV_Controller.Instance.Settings.LaserRange / 2);

            LaserBeam.range = DSRV_Controller.Instance.Settings.LaserRange;
            
            if (Input.GetKeyUp(KeyCode.Space) || Input.GetButtonUp("Button 1") || Input.GetMouseButtonUp(0))
            {
                // A miss leaves hit.distance at 0, so the ray's result decides: a shot that hits
                // nothing shows "No target In Range".
                if(TargetHit && hit.distance <= DSRV_Controller.Instance.Settings.LaserRange)
                {
                    // Passes only when the struck collider has a Rigidbody; anything without one
                    // falls to the final else branch.
                    if (!hit.rigidbody == false)
                    {
                        // EndlessFloats skips the round check, but the counter below is
                        // decremented on every successful shot either way.
                        if( DSRV_Controller.Instance.Status.FlotationRounds > 0 || DSRV_Controller.Instance.Status.EndlessFloats)
                        {
                            GameObject HitObject = hit.transform.gameObject;

                            // A substring test on the pipe-separated list, so any tag whose text
                            // appears inside TagList passes.
                            if (TagList.Contains(HitObject.tag) == true)
                            {
                                GameObject newAnchor = (GameObject)Instantiate(AnchorObject, hit.point, Quaternion.identity);

                                newAnchor.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

                                // Parenting to the hit object makes the anchor move and rotate
                                // with it.
                                newAnchor.transform.parent = hit.transform;

                                newAnchor.SetActive(true);

                                GameObject newFloat = (GameObject)Instantiate(FlotationObject, hit.point, Quaternion.identity);

                                newFloat.transform.parent = hit.transform;

                                Flotation MyFlt = newFloat.transform.GetComponent<Flotation>();

                                MyFlt.MyTarget = newAnchor.transform.GetChild(0);

                                newFloat.SetActive(true);

                                var HitJoint = HitObject.AddComponent<SpringJoint>();
                                HitJoint.connectedBody = newFloat.GetComponent<Rigidbody>();

                                // The spring pushes or pulls only when the two anchors are closer
                                // than 0.5 or farther than 2.5 apart.
                                HitJoint.spring = 10f;
                                HitJoint.damper = 1f;
                                HitJoint.minDistance = 0.5f;
                                HitJoint.maxDistance = 2.5f;
                                HitJoint.enableCollision = true;

                                // The hit point in the object's local space, so the spring acts
                                // from where the shot landed; with auto-configure off, the float
                                // end stays at the float's own origin.
                                HitJoint.anchor = HitObject.transform.InverseTransformPoint(hit.point);
                                HitJoint.connectedAnchor = Vector3.zero;
                                HitJoint.autoConfigureConnectedAnchor = false;

                                // Stops repeated shots on one object from adding the suffix again;
                                // each shot still adds another SpringJoint.
                                if (!HitObject.name.Contains("Float"))
                                {
                                    HitObject.name += " - Float";
                                }

                                if(UpdateTag)
                                {
                                    // Wreck is in the default TagList, so a retagged object can
                                    // still be fired on.
                                    HitObject.tag = "Wreck";
                                }

                                DSRV_Controller.Instance.Status.FlotationRounds--;

                                ScoreBoard.Instance.AddScore("Flotation Round", 0, -RoundValue);

                                GUI_Driver.Instance.SetMessage(GUI_Driver.MsgModes.Note, "Flotation Fired", 1, 0);
                            }
                            else
                            {
                                GUI_Driver.Instance.SetMessage(GUI_Driver.MsgModes.Caution, "Unidentified Target", 1, 0);
                                DSRV_Controller.Instance.Objects.Buzzer.Play();
                            }
                        }
                        else
                        {
                            GUI_Driver.Instance.SetMessage(GUI_Driver.MsgModes.Caution, "Flotation Rounds Depleted", 1, 0);
                            DSRV_Controller.Instance.Objects.Buzzer.Play();
                        }
                    }
                    else
                    {
                        GUI_Driver.Instance.SetMessage(GUI_Driver.MsgModes.Caution, "Unidentified Target", 1, 0);
                        DSRV_Controller.Instance.Objects.Buzzer.Play();
                    }
                }
                else
                {
                    GUI_Driver.Instance.SetMessage(GUI_Driver.MsgModes.Caution, "No target In Range", 1, 0);
                    DSRV_Controller.Instance.Objects.Buzzer.Play();
                }
            }
        }
    }
}
