/*
 * Moves Carlos each frame from his StarterAssetsInputs. Update applies gravity, moves him by the
 * sum of move and moveAdicional, then drives the pickaxe and spyglass through jugadorPies.
 * LateUpdate turns the camera target from look. Start must run before the first Update, because it
 * fetches all three references from the same object.
 */
using UnityEngine;

namespace StarterAssets
{
	public class ThirdPersonController : MonoBehaviour
	{
		[Header("Player")]
		public float MoveSpeed = 2.0f;
		public float SprintSpeed = 5.335f;
		public float Gravity = -15.0f;
		public bool bloquearGiro = false;

		[Header("Cinemachine")]
		public GameObject CinemachineCameraTarget;
		public float TopClamp = 70.0f;
		public float BottomClamp = -30.0f;

		private float _cinemachineTargetYaw;
		private float _cinemachineTargetPitch;
		private float _verticalVelocity;

		private CharacterController _controller;
		private StarterAssetsInputs _input;
		private jugadorPies _jugadorPies;

		private void Start()
		{
			_controller = GetComponent<CharacterController>();
			_input = GetComponent<StarterAssetsInputs>();
			_jugadorPies = GetComponent<jugadorPies>();
		}

		private void Update()
		{
			GravityAndGround();
			Move();
			Herramientas();
		}

		private void LateUpdate()
		{
			CameraRotation();
		}

		private void GravityAndGround()
		{
			if (_controller.isGrounded && _verticalVelocity < 0.0f)
			{
				// While on the ground, a small downward speed is held instead of letting gravity
				// grow it, so the next Move still presses onto the ground.
				_verticalVelocity = -2f;
			}
			else
			{
				// Worked: -15 × 1/60 adds -0.25 a frame at 60 frames a second.
				_verticalVelocity += Gravity * Time.deltaTime;
			}
		}

		private void Move()
		{
			// not normalised, so that the umbrella's 0.5 on moveAdicional halves the speed
			Vector2 direction = _input.move + _input.moveAdicional;
			float targetSpeed = _input.sprint ? SprintSpeed : MoveSpeed;

			if (direction.sqrMagnitude > 0.0f && !bloquearGiro)
			{
				// Atan2(x, y) measures the heading from +z: a direction of (1, 0) gives 90°, and
				// (0, 1) gives 0°.
				transform.localEulerAngles = new Vector3(0.0f, Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg, 0.0f);
			}

			Vector3 motion = new Vector3(direction.x * targetSpeed, _verticalVelocity, direction.y * targetSpeed);
			_controller.Move(motion * Time.deltaTime);
		}

		private void CameraRotation()
		{
			if (_input.look.sqrMagnitude >= 0.01f)
			{
				_cinemachineTargetYaw += _input.look.x;
				// Yaw adds up without bound; pitch stays between BottomClamp and TopClamp, -30 to
				// 70.
				_cinemachineTargetPitch = Mathf.Clamp(_cinemachineTargetPitch + _input.look.y, BottomClamp, TopClamp);
			}
			CinemachineCameraTarget.transform.localEulerAngles = new Vector3(_cinemachineTargetPitch, _cinemachineTargetYaw, 0.0f);
		}

		// the pickaxe and the spyglass act only while they are held
		private void Herramientas()
		{
			if (_jugadorPies.Empicado && _input.objetoAccion)
			{
				_jugadorPies.picar();
			}
			if (_jugadorPies.Encatalejado)
			{
				if (_input.catalejo)
				{
					_jugadorPies.catalejar();
				}
				else
				{
					_jugadorPies.desCatalejar();
				}
			}
		}
	}
}
