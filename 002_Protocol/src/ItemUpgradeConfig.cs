/*
 * Bundles item upgrade prices and tables as plain ArrayLists of nested config objects.
 * GetUpgradeConfig scans _upgradeConfigList in order and returns the first entry matching both
 * level and grade, or null.
 */
using System.Collections;

public class ItemUpgradeConfig {

	public int _pray1Gold = 0;
	public int _pray2Gold = 0;
	public int _pray3Gold = 0;
	public int _protectGold = 0;

	public ArrayList _coolTimeResetConfigList = new ArrayList();
	public ArrayList _upgradeConfigList = new ArrayList();
	public ArrayList _costWeightConfigList = new ArrayList();

	public UpgradeConfig GetUpgradeConfig(int level, int grade) {
		// The foreach casts every element, so the list must hold UpgradeConfig objects.
		foreach ( UpgradeConfig upgradeConfig in _upgradeConfigList ) {
			if ( upgradeConfig._level == level && upgradeConfig._grade == grade ) {
				return upgradeConfig;
			}
		}
		return null;
	}

	public class CoolTimeResetConfig
	{
		public int _sec = 0;
		public int _gold = 0;
	}

	public class UpgradeConfig
	{
		public int _level = 0;
		public int _grade = 0;
		public int _silver = 0;
		public int _prob = 0;
	}

	public class CostWeightConfig
	{
		public int _grade = 0;
		public int _weight = 0;
	}
}
