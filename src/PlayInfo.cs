/*
 * Declares an empty UI part class with no members.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Core.Scene;
using Core.Sound;

public class PlayInfo : UIPartsBase {

}
