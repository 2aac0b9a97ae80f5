	/// <summary>
	/// Holds the best-time labels of the level-end screen as loaded from a CCB file and, after
	/// loading, swaps them for replacement labels. BestTimeTTF2 and BestTimeOldTTF2 hold the
	/// replacements for the new and previous best times, while the TTF accessors still return the
	/// loaded labels.
	/// </summary>
	public class BestTimeAnimation : CCLayer
	{
		protected CCLabelTTF bestTimeTextLabel_;

		protected CCLabelTTF bestTimeTTF_;

		protected CCLabelTTF bestTimeOldTTF_;

		internal CCLabelProtocol BestTimeTTF2
		{
			get;
			set;
		}

		internal CCLabelProtocol BestTimeOldTTF2
		{
			get;
			set;
		}

		public CCLabelTTF BestTimeTTF
		{
			get
			{
				return bestTimeTTF();
			}
		}

		public CCLabelTTF bestTimeTTF()
		{
			return bestTimeTTF_;
		}

		public CCLabelTTF BestTimeOldTTF
		{
			get
			{
				return bestTimeOldTTF();
			}
		}

		public CCLabelTTF bestTimeOldTTF()
		{
			return bestTimeOldTTF_;
		}

		/// <summary>
		/// Sizes are doubled first on non-retina devices, so ReplaceLabel sees the enlarged labels.
		/// Each label is replaced only when the CCB file supplied it.
		/// </summary>
		public void didLoadFromCCB()
		{
			bool noRetina = !Device.isRetinaEnabled();
			if (noRetina)
			{
				GameUtils.doubleTTFSize(bestTimeTextLabel_);
				GameUtils.doubleTTFSize(bestTimeTTF_);
				GameUtils.doubleTTFSize(bestTimeOldTTF_);
			}
			bool hasTextLabel = bestTimeTextLabel_ != null;
			if (hasTextLabel)
			{
				CCLabelProtocol textLabel = LevelCompletedLayout.ReplaceLabel(bestTimeTextLabel_);
				((CCNode)textLabel).Scale = 0.8f;
			}
			bool hasBestTime = bestTimeTTF_ != null;
			if (hasBestTime)
			{
				BestTimeTTF2 = LevelCompletedLayout.ReplaceLabel(bestTimeTTF_);
			}
			bool hasOldBestTime = bestTimeOldTTF_ != null;
			if (hasOldBestTime)
			{
				BestTimeOldTTF2 = LevelCompletedLayout.ReplaceLabel(bestTimeOldTTF_);
			}
		}

		public static BestTimeAnimation node()
		{
			return (BestTimeAnimation)((NSObject)new BestTimeAnimation()).init();
		}
	}
