/*
 * A Unity component that holds an array of question lists, their file names and the index of the
 * selected file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using V_Lib;

public class QuestoesMonobehaviour : MonoBehaviour
{
    public List<Questao>[] questoes { get; set; }
    public string[] files { get; set; }
    public int currentFileId { get; set; }
}
