/*
 * Runs a boss fight in which this object summons the children of objectsToSpawn as enemies and
 * attacks the player at close range. Start hides every child and hands control of its AIFollow to
 * this script. StartInitialSpawn brings in the first four enemies, and each SpawnNewEnemy call
 * counts a kill and queues one replacement. Update picks a melee attack when the player is within
 * 5 units, or a summon when replacements are queued, and uses doingSpawnAction and
 * doingAttackAction so only one action runs at a time.
 */
using UnityEngine;
using System.Collections;

public class SpawnManager : MonoBehaviour 
{
	public GameObject objectsToSpawn;
	public int initalSpawnCount;
	private int totalSpawnCount;
	
	private Vector2 rangeMin	= new Vector2(46.7f, -3.33f);
	private Vector2 rangeMax	= new Vector2(52.1f, -1.0f);
	
	private SpecialFXManager specialFXManager;
	private AudioSource sfx;
	public AudioClip spawn_sound;
	
	public GameObject usagi;
	public PlayerAttack usagiPA;	

	private AIFollow ai;
	
	private bool finishedAllSpawning 	= false;
	private bool doingSpawnAction		= false;
	private bool doingAttackAction		= false;
	private bool hasHitUsagi			= false;
	
	private int numEnemiesToKill		= 10;
	private int numEnemiesKilled;
	private int enemySpawnQueue;
	
	virtual public void Start () 
	{
		foreach(Transform child in objectsToSpawn.transform)
		{
			child.gameObject.SetActiveRecursively(false);
			child.animation["death"].wrapMode = WrapMode.Once;
		}
		
		usagi = GameObject.FindWithTag("Player");
		usagiPA = (PlayerAttack)usagi.GetComponent(typeof(PlayerAttack));
		
		GameObject fxmanager = GameObject.FindGameObjectWithTag("SpecialFXManager");
		if(fxmanager != null)
			specialFXManager = (SpecialFXManager)fxmanager.GetComponent(typeof(SpecialFXManager));
		
		ai = (AIFollow)GetComponent(typeof(AIFollow));
		
		doingSpawnAction 	= false;
		doingAttackAction	= false;
		enemySpawnQueue		= 0;
		
		totalSpawnCount		= 0;
		numEnemiesKilled	= 0;
		
		finishedAllSpawning	= false;
		
		ai.ToggleBossTakingOver(true);
		sfx = (AudioSource)gameObject.AddComponent("AudioSource");
	}
	
	virtual public void SpawnNewEnemy()
	{
		numEnemiesKilled++;
		// The tenth kill ends the fight: the next cutscene starts, the boss idles, and disabling
		// this component stops Update, so no further attacks or summons begin.
		if(numEnemiesKilled >= numEnemiesToKill)
		{
			GameObject cutsceneManger = GameObject.FindGameObjectWithTag("CutsceneManager");
			((CutsceneManager)cutsceneManger.GetComponent(typeof(CutsceneManager))).BeginNextCutscene(false);
			transform.animation.Play("idle");
			StopAllCoroutines();
			enabled = false;
			
			//Make him only idle, and stop spawn related scripts (only be idle till cutscene plays)
		}
		else
		{
			enemySpawnQueue++;
		}
	}
	
	virtual public IEnumerator StartSpawningProcess() 
	{
		doingSpawnAction = true;	
		transform.animation.Play("summon");
		yield return new WaitForSeconds(1.35f);
		
		//Spawn each of the enemies quickly one by one
		foreach(Transform child in objectsToSpawn.transform)
		{//check how many can be in the field at once
			// totalSpawnCount caps the whole fight at numEnemiesToKill enemies. Example: after
			// four initial spawns, kills one to six queue six replacements for a total of ten;
			// kills seven to nine still queue, but nothing more spawns, and kill ten ends the
			// fight.
			if((enemySpawnQueue == 0) || (totalSpawnCount >= numEnemiesToKill))//Conditions not met yet?
			{
				break;
			}
			
			// Inactive children not yet killed are the free slots; active ones are already on the field.
			if(!child.gameObject.active && !((AIFollow)child.GetComponent(typeof(AIFollow))).already_dead)
			{
				StartCoroutine(SpawnEnemy(child.gameObject));
				enemySpawnQueue--;
				totalSpawnCount++;
			}
		}
		
		// The flag stays set until the summon animation ends, so Update waits before choosing the
		// next action.
		while(transform.animation.IsPlaying("summon"))
			yield return new WaitForEndOfFrame();
		
		doingSpawnAction	= false;
	}
	
	virtual public IEnumerator SpawnEnemy(GameObject enemy)
	{	
		Vector2 spawnLoc;
		
		enemy.SetActiveRecursively(true);
		((AIFollow)enemy.GetComponent(typeof(AIFollow))).is_active = true;
		((AIFollow)enemy.GetComponent(typeof(AIFollow))).ToggleIsTriggered(true);
		
		// The position is random within the rectangle from (46.7, -3.33) to (52.1, -1.0); z is
		// kept.
		spawnLoc.x = Random.Range(rangeMin.x,rangeMax.x);
		spawnLoc.y = Random.Range(rangeMin.y,rangeMax.y);
		
		Vector3 pos = enemy.transform.position;
		pos.x = spawnLoc.x;
		pos.y = spawnLoc.y;
		enemy.transform.position = pos;
		
		// The effect and sound wait one frame, until after the enemy is active and has been moved.
		yield return new WaitForEndOfFrame();
		
		specialFXManager.StartFX(enemy.transform.position,"MagicPoof");
		if(spawn_sound != null)
			sfx.PlayOneShot(spawn_sound);
	}
	
	virtual public IEnumerator StartInitialSpawn() 
	{
		doingSpawnAction = true;
		
		StartCoroutine(HandleCameraZooming());
		transform.animation.Play("summon");
		yield return new WaitForSeconds(1.35f);
		
		//Spawn each of the enemies quickly one by one
		foreach(Transform child in objectsToSpawn.transform)
		{//check how many can be in the field at once
			// The initial wave stops at four enemies, and these are counted in totalSpawnCount, so
			// they count toward the fight's total.
			if(totalSpawnCount == 4)
			{
				break;
			}

			if(!child.gameObject.active)
			{
				totalSpawnCount++;
				StartCoroutine(SpawnEnemy(child.gameObject));
			}
		}
		
		while(transform.animation.IsPlaying("summon"))
			yield return new WaitForEndOfFrame();
		
		doingSpawnAction	= false;
	}
	
	virtual public void Update () 
	{
		if(doingSpawnAction == false && doingAttackAction == false)
		{
			float distToUsagi = Vector2.Distance(new Vector2(transform.position.x,transform.position.y),new Vector2(usagi.transform.position.x,usagi.transform.position.y));
			
			// Distance uses x and y only.
			if(distToUsagi <= 5)//distance check on which to do attack or spawn
			{
				doingAttackAction	= true;
				hasHitUsagi			= false;
				ai.ChangeState("attack3");
				ai.ForceDidHit(false);
			}
			else
			{
				if(enemySpawnQueue > 0 && totalSpawnCount < numEnemiesToKill)
					StartCoroutine(StartSpawningProcess());
			}
		}
		else if(doingAttackAction == true)
		{
			if(hasHitUsagi == false)
			{
				// The hit is applied once, 0.3 seconds into attack3. hasHitUsagi then waits for
				// the animation to end before returning to idle and letting Update choose a new
				// action.
				if(transform.animation["attack3"].time >= 0.3f)
				{
					ai.ForceTargetInfo();
					StartCoroutine(ai.DoPlayerHit(false,false,true));
				
					hasHitUsagi = true;
				}
			}
			else if(hasHitUsagi == true)
			{
				if(!transform.animation.IsPlaying("attack3"))
				{
					doingAttackAction	= false;
					hasHitUsagi			= false;
					ai.ForceDidHit(false);
					ai.ChangeState("idle");
				}
			}
		}	
	}
	
	virtual public IEnumerator HandleCameraZooming()
	{
		GameObject ui = GameObject.FindGameObjectWithTag("UI");
		((UIContainer)ui.GetComponent(typeof(UIContainer))).bossHealth.active = false;
		
		float finalOrthoSize = 6.25f;
		// Grows the orthographic size at 4 units a second up to 6.25; starting from 5.0, this
		// takes about 0.31 seconds. A camera already at or above 6.25 is set straight to 6.25.
		while(Camera.mainCamera.orthographicSize < finalOrthoSize)
		{
			Camera.mainCamera.orthographicSize += Time.deltaTime * 4f;
			if(Camera.mainCamera.orthographicSize > finalOrthoSize)
				Camera.mainCamera.orthographicSize = finalOrthoSize;
			yield return new WaitForEndOfFrame();
		}
		
		Camera.mainCamera.orthographicSize = finalOrthoSize;//just to be safe
	}
}
