/*
 * Drives a pregame power-up panel that an Animator bool slides in or out; while enabled it listens
 * to the item manager's inventory-change event and refreshes every item group. Selection,
 * deselection and consumption are each passed to all configured groups.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpsPanelScript : MonoBehaviour
{
    Animator _animator;
    public bool _PanelisUp;

    public PregameItemsGroup[] _groups;

    // Use this for initialization
    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDisable()
    {
        // Removing the handler here pairs with the subscription in OnEnable.
        ItemManager.Instance()._inventoryChangeHandler -= Refresh;
    }

    void OnEnable()
    {
        ItemManager.Instance()._inventoryChangeHandler += Refresh;
        // Refreshing at once catches inventory changes made while the panel was disabled.
        Refresh();
    }

    public void ShowPanel()
    {
        // Relies on Start having cached the Animator.
        _animator.SetBool("Appear", true);
        _PanelisUp = true;
    }

    public void HidePanel()
    {
        _animator.SetBool("Appear", false);
        _PanelisUp = false;
    }

    public void Refresh()
    {
        foreach (PregameItemsGroup group in _groups)
        {
            group.Refresh();
        }
    }

    public void DeselectAll()
    {
        foreach (PregameItemsGroup group in _groups)
        {
            group.DeselectAllInGroup();
        }
    }

    /// <summary>
    /// Groups without a selection are skipped, so three groups with one selection yield a
    /// one-element array.
    /// </summary>
    public int[] GetSelectedItems()
    {
        List<int> selectedItems = new List<int>();
        foreach (PregameItemsGroup group in _groups)
        {
            PregameItemOption selectedItem = group.GetSelectedItem();
            if (selectedItem != null)
            {
                selectedItems.Add(selectedItem._itemID);
            }
        }
        return selectedItems.ToArray();
    }

    public void ConsumeSelectedItems()
    {
        foreach (PregameItemsGroup group in _groups)
        {
            group.ConsumeSelectedItem();
        }
    }
}
