/*
 * Declares a menu manager type that adds no members to iManager.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class PortalMenu : iManager 
{		
}
