/*
 * BoneType holds the names of the transforms looked up on actor rigs, as string constants.
 * GetAvailableTags gathers every constant by reflection. This keeps the list of selectable names
 * in step with the class, with no list kept by hand. The strings are matched exactly, so each must
 * equal the transform name on the model.
 */
using System.Collections.Generic;

namespace Telrotra.Utils.Bones
{
	public class BoneType
	{
		/// <summary>
		/// Some constant names differ from their values, so the value, not the identifier, is what
		/// must match the rig.
		/// </summary>
		public const string RealHead = "Head_M";
		public const string itemBoneL = "Item_L";
		public const string itemBoneR = "Item_R";
		public const string foodGrabLocation = "FoodGrabLocation";
		public const string thoughtBubbleLocation = "ThoughtBubbleLocation";
		public const string happyTurtleFeedbackLocation = "HappyTurtleFeedbackLocation";
		public const string consumableHolderJoint = "Consumable_Holder_Joint";
		public const string timerHolderJoint = "Timer_Holder";
		public const string ConsumableBase = "Consumable_Base";
		public const string ConsumableBase01 = "Consumable_Base_01";
		public const string ConsumableBase02 = "Consumable_Base_02";
		public const string ConsumableBase03 = "Consumable_Base_03";
		public const string ConsumableType01 = "Consumable_Type_01";
		public const string ConsumableType02 = "Consumable_Type_02";
		public const string ConsumableType03 = "Consumable_Type_03";
		public const string ConsumableFinished = "Consumable_Finished";
		public const string tacoShellOriginPoint = "TacoShellOriginPoint";
		public const string tacoStuffingOriginPoint = "TacoStuffingOriginPoint";

		/// <summary>
		/// This group shares one name prefix, and each value contains spaces exactly as written on
		/// the rig.
		/// </summary>
		public const string Head = "Bip001 Head";
		public const string Neck = "Bip001 Neck";
		public const string Spine2 = "Bip001 Spine2";
		public const string Pelvis = "Bip001 Pelvis";
		public const string FootLeft = "Bip001 L Foot";
		public const string ToeLeft = "Bip001 L Toe0";
		public const string FootRight = "Bip001 R Foot";
		public const string ToeRight = "Bip001 R Toe0";
		public const string LeftHand = "Bip001 L Hand";
		public const string RightHand = "Bip001 R Hand";
		public const string Weapon = "Bip001 Weapon";
		public const string Shield = "Bip001 Shield";
		public const string Object1 = "Object_001";
		public const string Object2 = "Object_002";
		public const string Item1 = "Item_001";
		public const string Item2 = "Item_002";

		public static List<string> GetAvailableTags()
		{
			List<string> list = new List<string>();
			// The array from GetFields is copied into a list only to be walked. Its order is not
			// guaranteed by .NET.
			var fields = new List<System.Reflection.FieldInfo>(typeof(BoneType).GetFields(
				System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static));
			foreach (var field in fields)
			{
				// Skips non-const static fields, so only the compiled-in constants become tags.
				if (!field.IsLiteral)
					continue;
				list.Add((string) field.GetValue(null));
			}

			return list;
		}
	}
}
