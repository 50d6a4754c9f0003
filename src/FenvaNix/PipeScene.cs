namespace FenvaNix {
	/// <summary>
	/// 游戏场景
	/// </summary>
	public abstract class PipeScene : WScene {

		protected PipeScene() {

		}

		/// <summary>
		/// 场景Enter
		/// </summary>
		public override bool Enter(WSceneLoader loader) {
			// Adds no behaviour of its own; it only forwards to the base scene.
			return base.Enter(loader);
		}

	}
}
