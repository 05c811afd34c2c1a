using UnityEngine;

/// <summary>
/// What the examine window shows for an Examine_Item: a picture and a description key.
/// </summary>
[CreateAssetMenu(fileName = "New Examine", menuName = "ScriptableObjects/examine")]
public class Examine : ScriptableObject
{
    public Sprite ExamineSprite;
    public string DescText;//ключ для перевода описания
}
