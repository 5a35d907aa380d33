/*
 * Component that only holds a serialized list of artefacts that can be edited in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArtefactManager : MonoBehaviour
{
    [SerializeField] public List<ArtefactBase> artefacts;
}
