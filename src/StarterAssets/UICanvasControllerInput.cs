/*
 * Passes on-screen control values into a StarterAssetsInputs component, so touch controls set the
 * same fields that device input sets. The spyglass button becomes an on/off toggle, and one more
 * button quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StarterAssets
{
	public class UICanvasControllerInput : MonoBehaviour
	{
		[Header("Output")]
		public StarterAssetsInputs starterAssetsInputs;

		public Button botonObjetoAccion;
		public GameObject androidBotones;
		public GameObject windowsExplicacion;

		bool catalejoBotonEstado = false;

		// Start is called before the first frame update
		void Start()
		{
			
		}

		public void VirtualMoveInput(Vector2 virtualMoveDirection)
		{
			starterAssetsInputs.MoveInput(virtualMoveDirection);
		}

		public void VirtualLookInput(Vector2 virtualLookDirection)
		{
			starterAssetsInputs.LookInput(virtualLookDirection);
		}

		public void VirtualObjetoAccionInput(bool virtualObjetoAccionState)
		{
			starterAssetsInputs.ObjetoAccionInput(virtualObjetoAccionState);
		}

		/// <summary>
		/// Each press flips the stored state and sends it on: starting from false, the first press
		/// sends true and the next sends false.
		/// </summary>
		public void VirtualCatalejoInput()
		{
			if (catalejoBotonEstado == true)
			{
				catalejoBotonEstado = false;
			}
			else {
				catalejoBotonEstado = true;
			}
			starterAssetsInputs.CatalejoInput(catalejoBotonEstado);
		}

		public void VirtualCerrarInput()
		{
			Application.Quit();
		}
	}
}
