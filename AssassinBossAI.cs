/*
 * Drives a boss enemy that walks onto the screen once a target comes near and then fights that
 * target. An object named "assassin" leaps in turn between three fixed points, and otherwise the
 * boss uses attacking, retreating and flanking states with melee hits or projectile shots. Start
 * collects scene references once, and Update reruns the whole decision chain every frame: pick the
 * nearest live target, finish the entry walk, then run either the leap step or the movement and
 * attack logic. The fields isLeaping and jumpTarget link the two branches: reaching a leap point
 * clears isLeaping so the attack logic runs, and the attack logic sets it again to resume leaping.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AssassinBossAI : AIFollow
{
	public Transform bigAssassin;
	public Transform littleAssassin;

	/// <summary>
	/// The leap points are absolute world coordinates, not offsets from the boss or the camera, and
	/// all three share z = 6.
	/// </summary>
	private Vector3 bottomCenter = new Vector3(-0.73894f,-3.7094f,6);
	private Vector3 topLeft = new Vector3(-5.52769f,-1.00843f,6);
	private Vector3 topRight = new Vector3(4.47361f,-1.00843f,6);
	/// <summary>
	/// Together with the name "assassin" and isLeapDisabled, this decides each frame whether Update
	/// runs the leap branch or the normal movement and attack branch.
	/// </summary>
	private bool isLeaping;
	/// <summary>
	/// When true, the leap branch is skipped entirely; it starts false.
	/// </summary>
	private bool isLeapDisabled;

	/// <summary>
	/// A leap point counts as reached within 0.5 units. Each frame the boss moves
	/// Time.deltaTime*1.7 of the remaining gap, about 2.8% at 60 fps. So a 5 unit gap falls below
	/// 0.5 in roughly 80 frames, about 1.3 seconds.
	/// </summary>
	private float jumpDist = 0.5f;
	private float jumpspeed = 1.7f;

	private bool hasReachedBottomCenter = false;
	/// <summary>
	/// Holds the current leap point and cycles bottomCenter, topLeft, topRight, then back to
	/// bottomCenter. It is matched against the string fields below by equality.
	/// </summary>
	private string jumpTarget = "bottomCenter";

	private string BOTTOMCENTER = "bottomCenter";
	private string TOPLEFT = "topLeft";
	private string TOPRIGHT = "topRight";

	/// <summary>
	/// Start does all setup at once and returns an empty enumerator, so the coroutine ends
	/// immediately. The MCP and SFX manager lookups are null-checked, but the player, UI, main
	/// camera and, for ranged units, the arrow and star objects are dereferenced directly and must
	/// be in the scene.
	/// </summary>
	public override IEnumerator Start()
	{
		GameObject mcpObject = GameObject.FindGameObjectWithTag("MCP");
		if(mcpObject != null) _MCP = (MCP)mcpObject.GetComponent(typeof(MCP));
		GameObject sfxManagerObject = GameObject.FindGameObjectWithTag("SpecialFXManagerInGame");
		if(sfxManagerObject != null) specialFXManager = (SpecialFXManager)sfxManagerObject.GetComponent(typeof(SpecialFXManager));

		// Speed varies by up to 20% per unit; for example, moveSpeed 2 gives a walk_speed between
		// 1.6 and 2.4.
		walk_speed = Random.Range(0.8f*moveSpeed,1.2f*moveSpeed);

		GameObject player_go = GameObject.FindWithTag("Player");
		player = (PlayerAttack)player_go.GetComponent(typeof(PlayerAttack));
		// Companions hunt enemies and start walking at once. Enemies hunt companions plus the
		// player.
		if(is_companion)
		{
			enemy_list = GameObject.FindGameObjectsWithTag("Enemy");
			transform.animation.Play(walk_anim);
			is_triggered = true;
		}
		else if(is_enemy)
		{
			enemy_list = GameObject.FindGameObjectsWithTag("Companion");
			enemy_list.Push(GameObject.FindWithTag("Player"));
		}

		// Ranged units share single scene objects found by name, and each shot repositions one of
		// them instead of spawning a new one.
		if(!is_melee){
			arrow = GameObject.Find("arrow");
			arrow_code = (Projectile)arrow.GetComponent(typeof(Projectile));
			throwing_star = GameObject.Find("ThrowingStar");
			throwing_star_code = (Projectile)throwing_star.GetComponent(typeof(Projectile));
		}

		if(is_boss)
		{
			GameObject uiObject = GameObject.FindGameObjectWithTag("UI");
			uiContainer = (UIContainer) uiObject.GetComponent(typeof(UIContainer));
		}

		// This list is used later to find the two smallest distances from any enemy to the target.
		enemies = GameObject.FindGameObjectsWithTag("Enemy");
		// Opposite-side units are parked 100 units below their spot until triggered, and the
		// trigger code lifts them back up.
		if(isOppositeEnemy)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y - 100, transform.position.z);
		}

		camera_script = (CameraScroll)GameObject.FindWithTag("MainCamera").GetComponent(typeof(CameraScroll));
		// The entry walk goes on_screen_move units left for normal units and right for opposite
		// ones. Each frame x moves by first_speed*smoothDeltaTime*100; at 60 fps that is about
		// 0.083 units.
		if(!isOppositeEnemy){
			first_spot = transform.position.x - on_screen_move;
			first_speed = .05f;
		}else{
			first_spot = transform.position.x + on_screen_move;
			first_speed = -.05f;
		}
		sfx = (AudioSource)gameObject.AddComponent("AudioSource");
		if(isCutsceneCharacter) is_triggered = true;

		print ("name is: " + name);

		// Only an object named exactly "assassin" starts in leap mode, and the leap code checks
		// that name again.
		if(name == "assassin") isLeaping = true;

		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	public override void Update()
	{
		// A dead companion keeps its death animation at or past 40%, and all other logic is
		// skipped.
		if(is_companion && transform.animation.IsPlaying(death_anim) && already_dead){
			if(transform.animation[death_anim].normalizedTime <= .4f)
				transform.animation[death_anim].normalizedTime = .4f;
			return;
		}

		// A companion that is not yet dead, with its death animation between 50% and 98%, is
		// marked revived. Once it leaves that window, it resumes at idle in the attacking state.
		if(is_companion && transform.animation.IsPlaying(death_anim)					&& transform.animation[death_anim].normalizedTime >= .5f && transform.animation[death_anim].normalizedTime <= .98f){
			revived = true;
			return;
		}
		if(revived){
			revived = false;
			anm = idle_anim;
			state = "attacking";
		}

		//Early Exit Conditions
		if(anm == death_anim || (is_enemy && player.num_kills < enemy_count) || anm == knockdown_anim || already_dead)
			return;

		if(is_companion && transform.animation.IsPlaying("flinch")) return;

		// The target is chosen again from scratch every frame.
		target = null;

		// Distances are compared in x and y only, and the stored best is cut to an int. A
		// candidate at 3.7 stores 3, so a later one at 3.2 is rejected because 3.2 < 3 is false.
		int nearest_dist = 999999;
		
		foreach(GameObject poss_target_go in enemy_list)
		{
			float poss_dist = Vector2.Distance(new Vector2(transform.position.x,transform.position.y),new Vector2(poss_target_go.transform.position.x,poss_target_go.transform.position.y));
			if(poss_dist < nearest_dist){
				// An interactive candidate must be an enemy or companion that is active and still
				// has hits below hitPoints. A candidate with PlayerAttack is accepted with no
				// further checks.
				InteractiveObject io = (InteractiveObject)poss_target_go.GetComponent(typeof(InteractiveObject));
				if(io != null){
					if(io.is_enemy || io.is_companion){ 
						if(io.hits < io.hitPoints && io.is_active){
							nearest_dist=(int)poss_dist;
							target_go = poss_target_go;
							target = poss_target_go.transform;
						}
					}
				}else if(((PlayerAttack)poss_target_go.GetComponent(typeof(PlayerAttack))) != null){
					nearest_dist=(int)poss_dist;
					target_go = poss_target_go;
					target = poss_target_go.transform;
				}
			}
		}

		following_player = false;

		// With no live target and an idle animation set, the unit just idles this frame.
		if(target == null && idle_anim != string.Empty){
			ChangeState(idle_anim);
			return;
		}

		// Full 3D distance, used below for the 10 unit wake-up range of inactive melee units.
		float dist = Vector3.Distance(transform.position,target.position);

		//Conditionals for Companions
		if(!isCutsceneCharacter){

			// A normal unit triggers when the target is within 9 units horizontally on either
			// side.
			if(!is_active && !isOppositeEnemy && !is_triggered && !reached_first_spot){
				if(Mathf.Abs(transform.position.x - target.position.x) < 9){

					print("in the right function!");
					is_triggered = true;

					if(is_companion) print("TRIGGERED");

					//Hacket but working approach
					if(name == "mogura_1"){
						HandlePauseAnims(false);
						print("Playing surface animation!");
						transform.animation.Play("surface");
					}else
						transform.animation.Play(walk_anim);
				}
			}else if(!is_active && isOppositeEnemy && !is_triggered && !reached_first_spot){
				// An opposite unit triggers when the target is no more than 9 units to its right,
				// or anywhere to its left.
				if((target.position.x - transform.position.x) <= 9)
				{

					if(isOppositeEnemy && !did_opposite_enemy){
						transform.position = new Vector3(transform.position.x, transform.position.y + 100, transform.position.z);
						did_opposite_enemy = true;
					}
					if(is_companion) print("TRIGGERED 2");
					is_triggered = true;

					transform.animation.Play(walk_anim);




				}
					
			}

			// Update returns every frame until the unit is within 0.1 of first_spot. On arrival
			// the assassin starts the leap animation and its first lerp toward bottomCenter.
			if(Mathf.Abs(transform.position.x - first_spot) > .1f && !reached_first_spot && is_triggered)
			{
				transform.position = new Vector3(transform.position.x - (first_speed * (Time.smoothDeltaTime*100)), transform.position.y, transform.position.z);
				return;
			}
			else if(Mathf.Abs(transform.position.x - first_spot) <= .1f && is_triggered)
			{
				reached_first_spot = true;

				// Assassin specific start
				if(name == "assassin" && isLeaping) {
					transform.position = Vector3.Lerp(transform.position, bottomCenter, Time.deltaTime * jumpspeed);
					transform.animation.Play("leap");
				}

			}else if(!reached_first_spot)
				return;
					
		}

		//Condtionals For Enemies
		if(!is_active && (dist > 10) && is_melee)
			return;

		// Once set, is_active stays true, so later frames skip both the trigger checks and the 10
		// unit wake-up gate.
		is_active = true;


		// cdist and ndist collect the smallest and second smallest enemy-to-target distances. For
		// enemies at 2, 5 and 7, this gives cdist 2 and ndist 5, so a melee unit at 7 idles while
		// the two closest engage.
		float cdist = 99999;
		float ndist = 99999;
		if(!is_companion){
			foreach (GameObject go in enemies) {
				if (go.transform.tag != "Untagged")
				{
					float return_chase_dist = Vector3.Distance(go.transform.position,target.position);
					if (return_chase_dist < cdist)
					{
						float temp = cdist;
						cdist = return_chase_dist;
						ndist = temp;
					}
					else if (return_chase_dist < ndist)
					{
						ndist = return_chase_dist;
					}
					if (cdist > ndist)
					{
						float temp = cdist;
						cdist = ndist;
						ndist = temp;
					}
				}
			}
			if(dist > (ndist) && is_melee){
				if(idle_anim != string.Empty)
					ChangeState(idle_anim);
				return;
			}
		}	
		// Each boss frame sets the zoom goal and shows the first boss health bar.
		if(is_boss){
			camera_target_zoom = 6.25f;
			uiContainer.bossHealth1.active = true;
		}

		// The zoom eases by 4% of the remaining gap per frame; going from 5 to 6.25, the first
		// step is 0.05.
		if(camera_zoom != camera_target_zoom && is_boss){
			camera_zoom += (camera_target_zoom - camera_zoom)*.04f;
			Camera.main.orthographicSize = camera_zoom;
		}

		Vector3 dir = new Vector3();

		// This is 0 when the target's x is at or below this unit's x, and 1 otherwise. It only
		// picks the side for a retreat point.
		int direction_of_target = 1; //left

		if(myTransform.position.x-target.position.x >= 0)
			direction_of_target = 0; //right

		//Assassin specific

		if(name == "assassin" && isLeaping && !isLeapDisabled) {
			print ("running leap");
			print ("jumpTarget: " + jumpTarget);
			if(jumpTarget == BOTTOMCENTER) {
				if(transform.animation.IsPlaying("leap")) {
					myTransform.position = Vector3.Lerp(myTransform.position, bottomCenter, Time.deltaTime * jumpspeed);
				}
				if(Vector3.Distance(myTransform.position, bottomCenter) < jumpDist && isLeaping) { 
					isLeaping = false; 
					jumpTarget = TOPLEFT;
					print ("bottom center reached");
				} 

			} else if (jumpTarget == TOPLEFT) {
				if(transform.animation.IsPlaying("leap")) {
					myTransform.position = Vector3.Lerp(myTransform.position, topLeft, Time.deltaTime * jumpspeed);
				}
				if(Vector3.Distance(myTransform.position, topLeft) < jumpDist && isLeaping) { 
					isLeaping = false; 
					jumpTarget = TOPRIGHT;
					print ("top left reached");
				} 
			} else if (jumpTarget == TOPRIGHT) { 
				if(transform.animation.IsPlaying("leap")) {
					myTransform.position = Vector3.Lerp(myTransform.position, topRight, Time.deltaTime * jumpspeed);
				}
				if(Vector3.Distance(myTransform.position, topRight) < jumpDist && isLeaping) { 
					isLeaping = false; 
					jumpTarget = BOTTOMCENTER;
					print ("top right reached");
				} 
			}

			// Requested every frame of the leap branch, including the frame a point is reached.
			ChangeState("leap");

			


		} else {

			if(state == "attacking")
			{
				print ("attacking!");
				dir = target.position - myTransform.position;	
				target_position = target.position;

				// Ranged enemies aim for a spot attack_distance-1 from their own x, away from the
				// target. With attack_distance 6 and the target on the left, the spot is at own x
				// + 5.
				if(!is_melee && !is_companion){
					if(target.position.x < myTransform.position.x) 
						target_position.x = myTransform.position.x + (attack_distance - 1);
					else
						target_position.x = myTransform.position.x - (attack_distance- 1);
				}
			}
			else if(state == "retreating"){

				print ("retreating!");

				// The retreat point is picked once and kept until new_position is zeroed again: 8
				// units past the target on this unit's side, with an integer y offset from -3 to
				// 2.
				if(new_position.x == 0 && new_position.y == 0)
				{
					new_position = target.position;
					if(direction_of_target == 0)
						new_position.x = new_position.x + 8;
					else
						new_position.x = new_position.x - 8;
				
					new_position.y = new_position.y + Random.Range(-3,3);
				}

				dir = new_position - myTransform.position;
				target_position = new_position;
			}
			else if(state == "flanking")
			{
				print ("flanking!");

				dir = target.position - myTransform.position;
				new_position = target.position;
				
				target_position = new_position;
			}

			// Reaching within 1 unit of the goal switches back to attacking.
			if(Vector3.Distance(target_position, myTransform.position) < 1 && !following_player){
				print ("attacking!");
				state = "attacking";
			}
	
			dir = Vector3.Normalize(dir);
		
			//MOVEMENT
			float dist_from_target = Vector2.Distance(new Vector2(myTransform.position.x,myTransform.position.y),new Vector2(target_position.x,target_position.y));
			// Keeps the distance before clamping, for the 5 unit melee hit check.
			float temp_dist = dist_from_target;
			// Beyond 30 units, the rest of the frame is skipped, including playing an animation.
			if(dist_from_target > 30)
				return;
			
			float dy = Mathf.Abs(myTransform.position.y - target_position.y);
		
			// The clamp only matters when attack_distance exceeds 10.
			if(dist_from_target > 10)
				dist_from_target = 10;
		
			Vector3 unscaled_dir = dir;

			// The step length is smoothDeltaTime*walk_speed*5; walk_speed 2 at 60 fps gives about
			// 0.167 units per frame.
			dir.x = dir.x * Time.smoothDeltaTime * walk_speed*5;
			dir.y = dir.y * Time.smoothDeltaTime * walk_speed*5;
		
			bool moved = false;
		
			// Movement is only tried when the goal is more than 2 units away in x or more than 0.4
			// units in y.
			if(Mathf.Abs(myTransform.position.x - target_position.x) > 2 || (Mathf.Abs(myTransform.position.y - target_position.y) > .4f)){
				// next_position is the candidate step. It is dropped unless the animation and leap
				// checks below allow it.
				Vector3 next_position = transform.position;
				next_position= new Vector3(transform.position.x + dir.x, transform.position.y + dir.y, transform.position.z); 
			
				// A ranged attacker already at least attack_distance-1 from the target in x only
				// steps in y, opposite to the sign of the direction to its goal.
				if(!is_melee && state == "attacking" && !isLeaping){
					if(Mathf.Abs(target.position.x - transform.position.x) >= attack_distance-1){	
						if(unscaled_dir.y >= 0)
							next_position.y = transform.position.y - Time.smoothDeltaTime * walk_speed*5;	
						else
							next_position.y = transform.position.y + Time.smoothDeltaTime * walk_speed*5;	
						
						next_position.x = transform.position.x; 
					}
				}	
			
				// While the x gap is 2 or more, x is held, so only y changes.
				if(Mathf.Abs(myTransform.position.x - target_position.x) >= 2){
					next_position.x = transform.position.x; 
				}
			
				// The sign of scale.x is flipped to match the step direction, and
				// reverse_animations inverts the result for rigs that face the other way.
				Vector3 new_scale = transform.localScale;

				if(dir.x >= 0) {
					if(transform.localScale.x <= 0) {
						new_scale.x = 0 - transform.localScale.x;
					}
				}
				
				if(dir.x <= 0) {
					if(transform.localScale.x >= 0) {
						new_scale.x = 0 - transform.localScale.x;
					}
				}
				
				if(reverse_animations)
					new_scale.x = 0 - new_scale.x;
				transform.localScale = new_scale;
							
				// Movement is applied only when isLeapDisabled is true and isLeaping is false, so
				// while leaping is allowed this block computes a position but never moves the
				// boss.
				if(!transform.animation.IsPlaying(attack_anim) &&
					!transform.animation.IsPlaying(hit_anim) &&
					!transform.animation.IsPlaying(knockdown_anim) &&
					!transform.animation.IsPlaying(death_anim) && !isLeaping && isLeapDisabled)
				{
					transform.position = next_position;
					moved = true;
				}	
			}

			// When the player is being hit, a melee unit picks flanking or retreating with equal
			// odds and restarts the 30 frame counter.
			if(player.being_hit == true && is_melee){
				float roll = Random.Range(0f,1f);
				if(roll >= .5f){
					state = "flanking";
				}else{
					state = "retreating";
				}
				frame_count = 0;
			}

			// Every 30 frames, a unit that is not leaping falls back to attacking.
			if(frame_count++ >= 30 && !following_player && !isLeaping) {
				print ("state is attacking");
				state = "attacking"; 
				frame_count = 0; 
			}

			// Skips the first 0.1 seconds of the hit animation.
			if(anm == hit_anim && (transform.animation[hit_anim].time < .1f))
				transform.animation[hit_anim].time = .1f;

			if(dist_from_target < attack_distance && !alreadyHit && anm != death_anim && anm != hit_anim && anm != knockdown_anim && !following_player && !isLeaping)
			{
				print ("in attack range!");
				if(state != "flanking" && state != "retreating" && (Time.time - last_hit_time) > hit_speed && dy < .4f && !isLeaping){
					print ("not flanking or retreating, within last hit time, in range and not leaping");
					// If the target is playing an attack animation, the hit still goes ahead only
					// when Random.Range(0,20) returns 0 or 1, which is 2 values out of 20, or 10%.
					bool should_do_hit = true;
					if(target.animation.IsPlaying("lightAttack")||
						target.animation.IsPlaying("heavyAttack")||
						target.animation.IsPlaying("LLLcombo")||
						target.animation.IsPlaying("doubleHit")||
						target.animation.IsPlaying("chopThrust")||
						target.animation.IsPlaying("leapingUppercut")||
						target.animation.IsPlaying("doubleSlash")||
						target.animation.IsPlaying("overheadChop")||
						target.animation.IsPlaying("tripleThreat")||
						target.animation.IsPlaying("chopThrustHack")||
						target.animation.IsPlaying("spinJump")||
						target.animation.IsPlaying("jumpingAttack"))
						if(Random.Range(0,20) > 1)
							should_do_hit = false;

					if(should_do_hit){
						print ("should_do_hit!");
						// A new attack is only picked while none of attack1 to attack6 is playing.
						// Melee units choose attack1 to attackN at random, since the integer Range
						// excludes its upper bound.
						if(!transform.animation.IsPlaying("attack1") &&
							!transform.animation.IsPlaying("attack2") &&
							!transform.animation.IsPlaying("attack3") &&
							!transform.animation.IsPlaying("attack4") &&
							!transform.animation.IsPlaying("attack5") &&
							!transform.animation.IsPlaying("attack6"))
						if(is_melee)
							anm = "attack" + Mathf.Floor(Random.Range(1,numberOfAttacks+1));
						else if(name == "neko_1")
							anm = "attack4";
						else if(name == "ronin_1" && dragging)
							anm = "attack4";
						else
							anm = "attack1";
							// This runs whenever should_do_hit is true, even if anm was left
							// unchanged because an attack was still playing.
							attack_anim = anm;
					}

					// Melee damage also needs the unclamped distance to be under 5.
					if(is_melee)
						if(temp_dist < 5)
							DoPlayerHit();
				}else if(!is_melee){
					print ("not melee!");
					
					print ("out of range? retreating!"); 
					// A ranged unit in range that cannot shoot this frame retreats, walks, and
					// turns leaping back on.
					if(!transform.animation.IsPlaying("attack1") &&
						!transform.animation.IsPlaying("attack2") &&
						!transform.animation.IsPlaying("attack3") &&
						!transform.animation.IsPlaying("attack4") &&
						!transform.animation.IsPlaying("attack5") &&
						!transform.animation.IsPlaying("attack6"))
					{ state = "retreating"; anm = walk_anim; isLeaping = true;}
				}
					// This runs after every in-range check, whether or not a hit was started, and
					// clears new_position so the next retreat picks a fresh spot. A retreat just
					// chosen above is kept.
					if(state != "retreating")
						state = "attacking";
					new_position.x = 0;
					new_position.y = 0;
			}else if(anm != death_anim && anm != hit_anim && anm != knockdown_anim && !isLeaping){
				print ("not death nor hit nor knockdown and not leaping, re-enable leap"); 
				if(!transform.animation.IsPlaying("attack1") &&
					!transform.animation.IsPlaying("attack2") &&
					!transform.animation.IsPlaying("attack3") &&
					!transform.animation.IsPlaying("attack4") &&
					!transform.animation.IsPlaying("attack5") &&
					!transform.animation.IsPlaying("attack6") && !isLeaping)
				{ 
					// If the unit did not move this frame it idles, otherwise it walks; either way
					// leaping is re-enabled.
					if(!moved && idle_anim != string.Empty)
						anm = idle_anim;
					else
						anm = walk_anim;
					
					isLeaping = true; }
			} else {
				print ("out of range, leaping enabled!");
				// Reached when the unit is leaping already or is playing a death, hit or knockdown
				// animation.
				isLeaping = true;
			}
			
			// A ranged unit more than 0.4 units off in y keeps walking toward its goal.
			if(!is_melee && dy > .4f && !isLeaping){
				anm = walk_anim;
				state = "attacking";
			}

			// The projectile fires only while normalizedTime is between 0.45 and 0.5, on the first
			// frame inside that window. The window is a frame or two wide, so a very slow frame
			// rate can skip it.
			bool inReleaseWindow = (!is_melee && transform.animation["attack1"].normalizedTime > .45f && transform.animation["attack1"].normalizedTime < .5f) || (name == "neko_1" && transform.animation["attack4"].normalizedTime > .45f && transform.animation["attack4"].normalizedTime < .5f);
			if(inReleaseWindow && !projectile_released){
				print ("doing this?!");
				print ("SHOOTING ARROW");
				if(name == "neko_1")
				{
					// The star is placed at the boss's x and 3 units above it. Its speed sign
					// follows the facing, and it is shifted 3 units left when the boss faces left.
					throwing_star.transform.position = new Vector3(transform.position.x, throwing_star.transform.position.y, throwing_star.transform.position.z);
					throwing_star.transform.position = new Vector3(throwing_star.transform.position.x, transform.position.y + 3, throwing_star.transform.position.z);
					throwing_star_code.is_attacking = true;
					if(transform.localScale.x < 0) { 
						throwing_star_code.speed = -.35f;
						throwing_star.transform.position = new Vector3(throwing_star.transform.position.x - 3, throwing_star.transform.position.y, throwing_star.transform.position.z);
					} else
						throwing_star_code.speed = .35f;
				}
				else
				{
					print ("doing this?!");
					arrow.transform.position = new Vector3(transform.position.x, arrow.transform.position.y, arrow.transform.position.z);
					arrow.transform.position = new Vector3(arrow.transform.position.x, transform.position.y + 3, arrow.transform.position.z);
					arrow_code.is_attacking = true;
					if(transform.localScale.x < 0) { 
						arrow_code.speed = -.5f; 
						arrow.transform.position = new Vector3(arrow.transform.position.x - 3, arrow.transform.position.y, arrow.transform.position.z);
					} else
						arrow_code.speed = .5f;
					// After an arrow shot, the boss goes back to leaping.
					isLeaping = true;
				}
				if(attack_sound != null)
					sfx.PlayOneShot(attack_sound);

			}
			// Tracks whether this frame was inside the window, so each pass through the window
			// fires only once.
			projectile_released = inReleaseWindow;

			// Played every frame, so the most recent value of anm wins.
			transform.animation.Play(anm);

			// The alternate attack sound starts between 30% and 35% of that animation, and only if
			// no other sound is playing.
			if(alternate_attack != string.Empty && transform.animation.IsPlaying(alternate_attack) && transform.animation[alternate_attack].normalizedTime > .3f && transform.animation[alternate_attack].normalizedTime < .35f && !sfx.isPlaying)
			{
				sfx.clip = alternate_attack_sound;
				sfx.loop = false;
				sfx.Play();
			}

		// The camera shakes for the listed names at set points: attack2 between 50% and 55%,
		// attack1 for some names, and near the end of fallDown.
		if(
			(	name == "banditthug_1"
			|| 	name == "banditthug_2"
			|| 	name == "banditthug_3"
			|| 	name == "armoredbandit_2"
				|| name == "neko_2"
			) && 
			(	transform.animation.IsPlaying("attack2")
			&&	transform.animation["attack2"].normalizedTime > .5f
			&&	transform.animation["attack2"].normalizedTime < .55f
			)
			||
			(
				name == "armoredbandit_2"
				&& transform.animation.IsPlaying("attack1")
				&&	transform.animation["attack1"].normalizedTime > .5f
				&&	transform.animation["attack1"].normalizedTime < .55f
			)
			||
			(
			 	(name == "banditthug_1" || name == "banditthug_2" || name == "banditthug_3" || name == "armoredbandit_2" || name == "obakemono")
				&& transform.animation.IsPlaying("fallDown") && transform.animation["fallDown"].normalizedTime > .85f && transform.animation["fallDown"].normalizedTime < .9f
			)
			||
			(
				name == "obakemono"
				&& transform.animation.IsPlaying("attack1")
				&&	transform.animation["attack1"].normalizedTime > .5f
				&&	transform.animation["attack1"].normalizedTime < .55f
			)
			) {
				camera_script.DoShake();
			}
		}
	}
}
