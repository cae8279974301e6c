/*
 * Reads touch, mouse, gamepad and arrow-key input every frame and turns it into a virtual-stick
 * offset that makes the player sprite face a direction, move, jump and switch between idle and
 * walk clips. Update takes a pointer from the first touch on the left half of the screen, falls
 * back to the mouse when no touch was taken, and lets axis or arrow input replace both with an
 * offset from the origin. The press point start_coords and the current pointer_coords give the
 * direction and a distance that is capped at thumb_distance and scaled by frame time into a step,
 * which is then clamped to level and camera bounds. GetDragged and DoDeath set flags that make
 * Update skip input handling, and Start must run first because Update uses the controller object
 * and AudioSource it sets up.
 */
using System;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
	private GameObject myself;
	/// <summary>
	/// Largest pointer-to-anchor distance, in screen pixels, that counts toward speed; past it the
	/// anchor is pulled along behind the pointer.
	/// </summary>
	private float thumb_distance = 80f;
	private AudioSource sfx;
	/// <summary>
	/// Only "idle" and "walkSwordOut" are ever assigned, and the closing switch acts only on
	/// "walkSwordOut".
	/// </summary>
	private string state = "idle";
	/// <summary>
	/// Anchor in screen pixels where the current press began; while axis or arrow input is active
	/// it is reset to the origin each frame.
	/// </summary>
	private Vector3 start_coords;
	/// <summary>
	/// Set on a mouse press and cleared on release, so start_coords is written only once per mouse
	/// press.
	/// </summary>
	private bool mouse_down;
	private bool is_moving;
	/// <summary>
	/// Recomputed each frame; true once a touch is taken, which skips the mouse branch and keeps
	/// is_moving from being cleared when no axis input is present.
	/// </summary>
	private bool use_touch;
	private GameObject controller;
	public int num_kills;
	private bool is_dragged;
	public AudioClip jump_sound;
	public AudioClip spinJump_sound;
	private bool is_dead;
	/// <summary>
	/// Time.time at the start of a press; a release within 0.2 s of it counts as a tap and queues a
	/// jump.
	/// </summary>
	private float press_time;
	/// <summary>
	/// A one-frame request, consumed only after the attack-clip check lets Update go on.
	/// </summary>
	private bool is_jumping;
	/// <summary>
	/// Set by GetDragged and followed only while is_dragged is true.
	/// </summary>
	private Vector3 dragTarget = new Vector3(0f, 0f, 0f);
	private void Start()
	{
		// The controller is found by tag and flattened to 0.001 in x and y; Vector3 is a struct,
		// so the scale has to be copied, changed and assigned back.
		this.controller = GameObject.FindWithTag("GameController");
		Vector3 localScale = this.controller.transform.localScale;
		localScale.x = 0.001f;
		localScale.y = 0.001f;
		this.controller.transform.localScale = localScale;
		// The AudioSource is added by name at runtime and is used for both jump sounds.
		this.sfx = (AudioSource)base.gameObject.AddComponent("AudioSource");
	}
	public void ToggleEnabled(bool doEnabled)
	{
		// A disabled behaviour no longer receives Update, so this freezes all input handling and
		// dragging.
		base.enabled = doEnabled;
	}
	private void DoKill()
	{
		// Adds one kill; num_kills is public, so other objects can read the count.
		this.num_kills++;
		print("KILLS");
	}
	private void DoDeath()
	{
		// Nothing in this class clears is_dead, so from here on Update returns right after the
		// drag step.
		this.is_dead = true;
	}
	private void UpdateKills()
	{
	}
	private void Update()
	{
		if (this.is_dragged)
		{
			// Each frame covers a 6 × deltaTime share of the remaining gap; at 60 fps that is 10
			// percent, so the player eases toward the target instead of snapping.
			base.transform.position = Vector3.Lerp(base.transform.position, this.dragTarget, Time.deltaTime * 6f);
		}
		// While falling, dead or dragged, no input is read, but the drag easing above still runs.
		if (base.transform.animation.IsPlaying("fallDown") || this.is_dead || this.is_dragged)
		{
			return;
		}
		Vector3 pointer_coords = new Vector3();
		this.use_touch = false;
		Touch[] touches = Input.touches;
		// The first touch on the left half in a handled phase wins through break; touches right of
		// centre are ignored.
		for (int i = 0; i < touches.Length; i++)
		{
			Touch touch = touches[i];
			// Touches whose x is under 24 percent of the width and whose y is in the top 20
			// percent of the height (touch y counts up from the bottom) are skipped entirely.
			if (touch.position.x < (float)Screen.width * 0.24f)
			{
				if ((float)Screen.height - touch.position.y < (float)Screen.height * 0.2f)
				{
					continue;
				}
			}
			// A new touch records both the anchor and the press time; later phases only move the
			// pointer.
			if (touch.phase == TouchPhase.Began)
			{
				if (touch.position.x <= Screen.width / 2)
				{
					this.press_time = Time.time;
					this.is_moving = true;
					pointer_coords = touch.position;
					this.start_coords = pointer_coords;
					this.use_touch = true;
					break;
				}
			}
			else
			{
				if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
				{
					if (touch.position.x <= Screen.width / 2)
					{
						pointer_coords = touch.position;
						this.use_touch = true;
						break;
					}
				}
				else if (touch.phase == TouchPhase.Ended)
				{
					// A release counts as a tap only if it comes within 0.2 s of the press;
					// movement stops either way.
					if (touch.position.x <= Screen.width / 2)
					{
						if (Time.time - this.press_time <= 0.2f)
						{
							this.is_jumping = true;
						}
						this.is_moving = false;
						this.use_touch = true;
						break;
					}
				}
			}
		}
		// The mouse is read only when no touch was taken and the cursor is outside the same
		// top-left corner region that touches skip.
		if (!this.use_touch && !(Input.mousePosition.x < (float)Screen.width * 0.24f && (float)Screen.height - Input.mousePosition.y < (float)Screen.height * 0.2f))
		{
			// Only a press on the left half starts movement, but a button release anywhere ends
			// it.
			if (Input.GetMouseButtonDown(0) && Input.mousePosition.x <= Screen.width / 2)
			{
				this.is_moving = true;
				pointer_coords = Input.mousePosition;
				if (!this.mouse_down)
				{
					this.start_coords = pointer_coords;
					this.mouse_down = true;
				}
				this.press_time = Time.time;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				this.is_moving = false;
				if (Time.time - this.press_time <= 0.2f)
				{
					this.is_jumping = true;
				}
				this.mouse_down = false;
			}
			else
			{
				if (this.is_moving)
				{
					pointer_coords = Input.mousePosition;
				}
			}
		}
		// Gamepad button 4 queues a jump at once and cancels movement.
		if (Input.GetKeyDown(KeyCode.JoystickButton4))
		{
			this.is_moving = false;
			this.is_jumping = true;
		}
		float axis_x = Input.GetAxis("Horizontal");
		// Stick values between -0.2 and 0.2 are treated as zero; the arrow keys below then force
		// full ±1, with up winning over down and left over right.
		float axis_y = -Input.GetAxis("Vertical");
		if (axis_x > -0.2f && axis_x < 0.2f)
		{
			axis_x = 0f;
		}
		if (axis_y > -0.2f && axis_y < 0.2f)
		{
			axis_y = 0f;
		}
		if (Input.GetKey("up"))
		{
			axis_y = 1f;
		}
		else
		{
			if (Input.GetKey("down"))
			{
				axis_y = -1f;
			}
		}
		if (Input.GetKey("left"))
		{
			axis_x = -1f;
		}
		else
		{
			if (Input.GetKey("right"))
			{
				axis_x = 1f;
			}
		}
		// Axis input puts the anchor at the origin and the pointer at axis × 100 px; axis_x = 1
		// gives a pointer at (100, 0), a distance of 100 that the clamp below cuts to 80.
		if (axis_x != 0f || axis_y != 0f)
		{
			this.start_coords.x = 0f;
			this.start_coords.y = 0f;
			pointer_coords.x = axis_x * 100f;
			pointer_coords.y = axis_y * 100f;
			if (pointer_coords.x != 0f || pointer_coords.y != 0f)
			{
				this.is_moving = true;
			}
		}
		else
		{
			// Without axis input, movement stops only when no touch was taken and the mouse button
			// is not held.
			if (!this.use_touch && !Input.GetMouseButton(0))
			{
				this.is_moving = false;
			}
		}
		if (this.is_moving)
		{
			Vector3 localScale = base.transform.localScale;
			// The sprite faces the pointer by the sign of localScale.x: a pointer left of the
			// anchor makes it negative, one to the right makes it positive, and an equal x leaves
			// it as it is.
			if (this.start_coords.x - pointer_coords.x > 0f && base.transform.localScale.x > 0f)
			{
				localScale.x = -base.transform.localScale.x;
			}
			else if (this.start_coords.x - pointer_coords.x < 0f && base.transform.localScale.x < 0f)
			{
				localScale.x = -base.transform.localScale.x;
			}
			base.transform.localScale = localScale;
		}
		// During these clips Update stops here, after the facing step, so the player can still
		// turn but cannot move, jump or change the walk or idle state.
		if (base.transform.animation.IsPlaying("lightAttack") ||
			base.transform.animation.IsPlaying("heavyAttack") ||
			base.transform.animation.IsPlaying("LLLcombo") ||
			base.transform.animation.IsPlaying("doubleHit") ||
			base.transform.animation.IsPlaying("chopThrust") ||
			base.transform.animation.IsPlaying("leapingUppercut") ||
			base.transform.animation.IsPlaying("doubleSlash") ||
			base.transform.animation.IsPlaying("overheadChop") ||
			base.transform.animation.IsPlaying("tripleThreat") ||
			base.transform.animation.IsPlaying("chopThrustHack") ||
			base.transform.animation.IsPlaying("block") ||
			base.transform.animation.IsPlaying("jumpingAttack") ||
			base.transform.animation.IsPlaying("shootArrowStraight") ||
			base.transform.animation.IsPlaying("shootArrowUp") ||
			base.transform.animation.IsPlaying("powerattack1") ||
			base.transform.animation.IsPlaying("powerattack2") ||
			base.transform.animation.IsPlaying("powerattack3") ||
			base.transform.animation.IsPlaying("powerattack4"))
		{
			return;
		}
		Vector3 controller_pos = this.controller.transform.localPosition;
		if (base.transform.animation.IsPlaying("flinch"))
		{
			// A flinch goes back to idle once it is 90 percent through.
			if (base.transform.animation["flinch"].normalizedTime >= 0.9f)
			{
				base.transform.animation.Play("idle");
			}
		}
		if (this.is_jumping)
		{
			this.is_jumping = false;
			this.press_time = 0f;
			// A tap in the first 0.4 s of a jump turns into a spin jump, but only when the
			// PlayerPrefs key "UnlockspinJump" is 1.
			if (base.transform.animation.IsPlaying("jump") && base.transform.animation["jump"].time < 0.4 && PlayerPrefs.GetInt("UnlockspinJump", 0) == 1)
			{
				// The spin jump starts at the jump's current time and its sound is started at the
				// same offset, so the clip and the audio stay in step.
				base.transform.animation["spinJump"].time = base.transform.animation["jump"].time;
				base.transform.animation.Play("spinJump");
				this.sfx.clip = this.spinJump_sound;
				this.sfx.time = base.transform.animation["spinJump"].time;
				this.sfx.Play();
				GameObject.FindWithTag("MainCamera").SendMessage("DoPlayerShake");
			}
			else if (!base.transform.animation.IsPlaying("spinJump"))
			{
				base.transform.animation.Play("jump");
				this.sfx.PlayOneShot(this.jump_sound);
			}
		}
		// The unit direction from anchor to pointer; when they coincide, Vector3.Normalize gives a
		// zero vector, so no step is taken.
		Vector3 motion = Vector3.Normalize(pointer_coords - this.start_coords);
		float pointer_distance = Vector3.Distance(this.start_coords, pointer_coords);
		if (this.is_moving)
		{
			if (this.state == "idle")
			{
				this.state = "walkSwordOut";
				// The walk clip is rewound on leaving idle unless a jump is playing, so a walk
				// started mid-jump carries on from where it was.
				if (!base.transform.animation.IsPlaying("jump"))
				{
					base.transform.animation["walkSwordOut"].time = 0f;
				}
			}
			// Maps the anchor from pixels into the controller's local space: x runs from -7.1 at
			// the left edge to 6.2 at the right, and y from -5.1 at the bottom to 4.9 at the top.
			controller_pos.x = this.start_coords.x / (float)Screen.width * 13.3f - 7f - 0.1f;
			controller_pos.y = this.start_coords.y / (float)Screen.height * 10f - 5.1f;
			this.controller.transform.localPosition = controller_pos;
		}
		else
		{
			if (!this.is_moving && !base.transform.animation.IsPlaying("jump"))
			{
				if (!base.transform.animation.IsPlaying("spinJump"))
				{
					// The state returns to idle only when no jump, spin jump, attack, block or
					// flinch clip is playing.
					if (this.state == "walkSwordOut")
					{
						if (!base.transform.animation.IsPlaying("lightAttack"))
						{
							if (!base.transform.animation.IsPlaying("heavyAttack"))
							{
								if (!base.transform.animation.IsPlaying("LLLcombo"))
								{
									if (!base.transform.animation.IsPlaying("doubleHit"))
									{
										if (!base.transform.animation.IsPlaying("chopThrust"))
										{
											if (!base.transform.animation.IsPlaying("leapingUppercut"))
											{
												if (!base.transform.animation.IsPlaying("doubleSlash"))
												{
													if (!base.transform.animation.IsPlaying("overheadChop"))
													{
														if (!base.transform.animation.IsPlaying("tripleThreat"))
														{
															if (!base.transform.animation.IsPlaying("chopThrustHack"))
															{
																if (!base.transform.animation.IsPlaying("block"))
																{
																	if (!base.transform.animation.IsPlaying("flinch"))
																	{
																		if (!base.transform.animation.IsPlaying("jumpingAttack"))
																		{
																			if (!base.transform.animation.IsPlaying("shootArrowStraight"))
																			{
																				if (!base.transform.animation.IsPlaying("shootArrowUp"))
																				{
																					if (!base.transform.animation.IsPlaying("powerattack1"))
																					{
																						if (!base.transform.animation.IsPlaying("powerattack2"))
																						{
																							if (!base.transform.animation.IsPlaying("powerattack3"))
																							{
																								if (!base.transform.animation.IsPlaying("powerattack4"))
																								{
																									this.state = "idle";
																									base.transform.animation.Play("idle");
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
					// The controller is moved to world x -90 when input stops.
					controller_pos.x = -90f;
					this.controller.transform.position = controller_pos;
				}
			}
		}
		// Every frame that gets this far sets the controller's world x to -999, keeping the y
		// written above.
		controller_pos.x = -999f;
		this.controller.transform.position = controller_pos;
		if (this.is_moving)
		{
			// Clamps the virtual stick to thumb_distance and drags the anchor along behind the
			// pointer. A pointer 120 px right of the anchor moves the anchor 40 px right, leaving
			// pointer_distance at 80.
			if (pointer_distance > this.thumb_distance)
			{
				pointer_distance = this.thumb_distance;
				this.start_coords = new Vector3(pointer_coords.x - motion.x * this.thumb_distance, pointer_coords.y - motion.y * this.thumb_distance, 0f);
			}
			// Speed is distance × 0.125 units per second, so a full 80 px stick gives 10 units/s;
			// with smoothDeltaTime at 0.02 the step is 0.2 units.
			motion.x = pointer_distance * motion.x * 0.125f * Time.smoothDeltaTime;
			motion.y = pointer_distance * motion.y * 0.125f * Time.smoothDeltaTime;
			// Unlike the earlier check, this list includes flinch, so a flinch lets the player
			// turn and jump but not move.
			if (base.transform.animation.IsPlaying("lightAttack") ||
				base.transform.animation.IsPlaying("heavyAttack") ||
				base.transform.animation.IsPlaying("LLLcombo") ||
				base.transform.animation.IsPlaying("doubleHit") ||
				base.transform.animation.IsPlaying("chopThrust") ||
				base.transform.animation.IsPlaying("leapingUppercut") ||
				base.transform.animation.IsPlaying("doubleSlash") ||
				base.transform.animation.IsPlaying("overheadChop") ||
				base.transform.animation.IsPlaying("tripleThreat") ||
				base.transform.animation.IsPlaying("chopThrustHack") ||
				base.transform.animation.IsPlaying("block") ||
				base.transform.animation.IsPlaying("flinch") ||
				base.transform.animation.IsPlaying("jumpingAttack") ||
				base.transform.animation.IsPlaying("shootArrowStraight") ||
				base.transform.animation.IsPlaying("shootArrowUp") ||
				base.transform.animation.IsPlaying("powerattack1") ||
				base.transform.animation.IsPlaying("powerattack2") ||
				base.transform.animation.IsPlaying("powerattack3") ||
				base.transform.animation.IsPlaying("powerattack4"))
			{
				return;
			}
			float new_x = base.transform.position.x + motion.x;
			float new_y = base.transform.position.y + motion.y;
			// The ceiling is 0.3 in levels whose name contains "Level 8" and -0.32 in every other
			// level; the floor is -4.4 in all levels.
			if (Application.loadedLevelName.Contains("Level 8"))
			{
				if (new_y > 0.3f)
				{
					new_y = 0.3f;
				}
			}
			else
			{
				if (new_y > -0.32f)
				{
					new_y = -0.32f;
				}
			}
			if (new_y < -4.4f)
			{
				new_y = -4.4f;
			}
			GameObject camera_obj = GameObject.FindWithTag("MainCamera");
			// The player's x is kept 0.5 units inside the camera's left and right edges, measured
			// at the near clip plane.
			Vector3 view_min = camera_obj.camera.ViewportToWorldPoint(new Vector3(0f, 0f, camera_obj.camera.nearClipPlane));
			Vector3 view_max = camera_obj.camera.ViewportToWorldPoint(new Vector3(1f, 1f, camera_obj.camera.nearClipPlane));
			if (new_x > view_max.x - 0.5f)
			{
				new_x = view_max.x - 0.5f;
			}
			else
			{
				if (new_x < view_min.x + 0.5f)
				{
					new_x = view_min.x + 0.5f;
				}
			}
			Vector3 new_pos = new Vector3(new_x, new_y, base.transform.position.z);
			// The walk speed follows the step length, at 9 times the distance moved. A 0.1-unit
			// step gives scaled_step = 0.3 and speed 0.9. Outside 0 < scaled_step < 3 the previous
			// speed is kept.
			float scaled_step = Vector3.Distance(new_pos, base.transform.position) * 3f;
			if (scaled_step > 0f && scaled_step < 3f)
			{
				base.transform.animation["walkSwordOut"].speed = scaled_step * 3f;
			}
			if (!base.transform.animation.IsPlaying("lightAttack"))
			{
				if (!base.transform.animation.IsPlaying("heavyAttack"))
				{
					if (!base.transform.animation.IsPlaying("LLLcombo"))
					{
						if (!base.transform.animation.IsPlaying("doubleHit"))
						{
							if (!base.transform.animation.IsPlaying("chopThrust"))
							{
								if (!base.transform.animation.IsPlaying("leapingUppercut"))
								{
									if (!base.transform.animation.IsPlaying("doubleSlash"))
									{
										if (!base.transform.animation.IsPlaying("overheadChop"))
										{
											if (!base.transform.animation.IsPlaying("tripleThreat"))
											{
												if (!base.transform.animation.IsPlaying("chopThrustHack"))
												{
													if (!base.transform.animation.IsPlaying("block"))
													{
														if (!base.transform.animation.IsPlaying("flinch"))
														{
															if (!base.transform.animation.IsPlaying("jumpingAttack"))
															{
																if (!base.transform.animation.IsPlaying("shootArrowStraight"))
																{
																	if (!base.transform.animation.IsPlaying("shootArrowUp"))
																	{
																		if (!base.transform.animation.IsPlaying("powerattack1"))
																		{
																			if (!base.transform.animation.IsPlaying("powerattack2"))
																			{
																				if (!base.transform.animation.IsPlaying("powerattack3"))
																				{
																					if (!base.transform.animation.IsPlaying("powerattack4"))
																					{
																						base.transform.position = new_pos;
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// In the walk state the walk clip is started again each frame, but only when no action,
		// jump or spin clip is playing, so walking picks up again as soon as those end.
		switch (this.state)
		{
		case "walkSwordOut":
			if (!base.transform.animation.IsPlaying("lightAttack"))
			{
				if (!base.transform.animation.IsPlaying("heavyAttack"))
				{
					if (!base.transform.animation.IsPlaying("LLLcombo"))
					{
						if (!base.transform.animation.IsPlaying("doubleHit"))
						{
							if (!base.transform.animation.IsPlaying("chopThrust"))
							{
								if (!base.transform.animation.IsPlaying("leapingUppercut"))
								{
									if (!base.transform.animation.IsPlaying("doubleSlash"))
									{
										if (!base.transform.animation.IsPlaying("overheadChop"))
										{
											if (!base.transform.animation.IsPlaying("tripleThreat"))
											{
												if (!base.transform.animation.IsPlaying("chopThrustHack"))
												{
													if (!base.transform.animation.IsPlaying("block"))
													{
														if (!base.transform.animation.IsPlaying("flinch"))
														{
															if (!base.transform.animation.IsPlaying("jump"))
															{
																if (!base.transform.animation.IsPlaying("spinJump"))
																{
																	if (!base.transform.animation.IsPlaying("jumpingAttack"))
																	{
																		if (!base.transform.animation.IsPlaying("shootArrowStraight"))
																		{
																			if (!base.transform.animation.IsPlaying("shootArrowUp"))
																			{
																				if (!base.transform.animation.IsPlaying("powerattack1"))
																				{
																					if (!base.transform.animation.IsPlaying("powerattack2"))
																					{
																						if (!base.transform.animation.IsPlaying("powerattack3"))
																						{
																							if (!base.transform.animation.IsPlaying("powerattack4"))
																							{
																								base.transform.animation.Play(this.state);
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			break;
		}
	}
	/// <summary>
	/// Stores a target that is shifted 1.8 units back toward the player's side, so the easing stops
	/// short of it: a player at x = 5 dragged toward x = 2 ends at 3.8. An equal x gives no shift,
	/// and passing active = false stops the easing in Update.
	/// </summary>
	public void GetDragged(Vector3 target, bool active = true)
	{
		this.is_dragged = active;
		this.dragTarget = target;
		if (base.transform.position.x > this.dragTarget.x)
		{
			this.dragTarget.x += 1.8f;
		}
		else
		{
			if (base.transform.position.x < this.dragTarget.x)
			{
				this.dragTarget.x -= 1.8f;
			}
		}
	}
	private void Awake()
	{
	}
}
