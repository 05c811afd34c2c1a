/*
 * Base ScriptableObject for every inventory item. It holds the display name, description, type and
 * icon. When Localize runs, it replaces the name and description with translations looked up by
 * their keys. Subclasses override two virtual hooks: ReturnOrped, which gives 0 here, and UseIt,
 * which does nothing here.
 */
using UnityEngine;

[CreateAssetMenu(fileName ="New Empty Item", menuName = "ScriptableObjects/empty_item", order = 1)]
public class Item : ScriptableObject
{
    public string item_name;

    [TextArea(3, 5)]
    public string item_desc;

    [SerializeField] private string item_desc_key;

    public enum ItemType
    {
        Static,
        Consumable,
        Armor,
        Weapon,
        Examine,
        Gun,
        Keycard
    }

    public ItemType item_type;
    public Sprite item_icon;

    [SerializeField] public string item_name_key = "no_key";//ключ для перевода названия


    public void Localize_interface()
    {
        Localize();
    }

    public void Localize()
    {
        item_name = Localization_Manager.GetTranslate(item_name_key);
        // item_desc_key is private but serialized, so the description key can only be set in the
        // inspector.
        item_desc = Localization_Manager.GetTranslate(item_desc_key);
    }




    //нужно для скалирования исходя из статов экипировки
    public virtual int ReturnOrped()
    {
        return 0;
    }



    public virtual void UseIt()
    {
    }
}
