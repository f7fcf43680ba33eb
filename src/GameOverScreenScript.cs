/*
 * Runs the game-over screen. While GameState reports it on, each frame refreshes the distance,
 * loot and stats labels, drops a burst of physics pickups sized by last game's loot, spawns stars
 * and spins the goal halos. Start builds a copy of the player character on the UI layer, and that
 * copy waves now and then. While the dialog moves away, DialogClosing freezes the pickups, and
 * Update carries them along by the dialog's movement each frame. OnDisable or DialogClosed
 * destroys them and resets the count, so the next showing starts again from zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameOverScreenScript : MonoBehaviour
{
    public GameObject playerCharacter;
    public Animator playerCharacterAnimator;
    /// <summary>
    /// Found by the "Player" tag in Start; Update reads last-game stats and pickup sounds from it.
    /// </summary>
    PlayerScript player;
    public bool dialogClosing = false;
    float lastRandomTime = 0;

    //UI
    public Transform DistanceLabel;
    public Transform PickupsCountLabel;
    public Transform PickupsIcon;
    public Transform WellDoneLabel;
    public Transform StatsBestDistance;
    public Transform StatsBestLoot;
    public Transform StatsBestLootIcon;
    public Transform StatsStash;
    public Transform StatsStashIcon;
    public Transform StatsLabel;

    //Goals
    public Transform GoalsHalo1;
    public Transform GoalsHalo2;

    //Coins
    public GameObject pickupColliderPrefab;
    /// <summary>
    /// Pickups spawned during this showing, kept so they can be moved with the dialog and destroyed
    /// later.
    /// </summary>
    public List<GameObject> pickups = new List<GameObject>();
    public GameObject starPrefab;

    /// <summary>
    /// Pickup timer: the next pickup spawns once more than nextPickupTime seconds have passed since
    /// lastPickupTime.
    /// </summary>
    public float lastPickupTime = 0;
    public float nextPickupTime = 0;
    public int pickupsCount = 0;
    public float lastStarTime = 0;
    public float nextStarTime = 0;
    /// <summary>
    /// Dialog position at the end of the previous Update, used to work out how far it moved this
    /// frame.
    /// </summary>
    public Vector3 previousPos = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        pickups.Clear();

        player = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();

        pickupColliderPrefab = Resources.Load("PickupCollider") as GameObject;
        starPrefab = Resources.Load("StarUI") as GameObject;

        playerCharacter = Instantiate(Resources.Load("PlayerCharacter"), Vector3.zero, Quaternion.identity) as GameObject;
        playerCharacter.transform.parent = this.transform;
        // The x offset of 47 matches the centre used for spawning pickups and stars.
        playerCharacter.transform.localPosition = new Vector3(47f, 0, 0);
        playerCharacter.transform.localScale = new Vector3(80f, 80f, 1f);
        GameState.SetLayerRecursively(playerCharacter, LayerMask.NameToLayer("UI"), "UI", 20);

        playerCharacterAnimator = playerCharacter.GetComponent<Animator>();

        playerCharacterAnimator.SetTrigger("Reset");
    }

    // Update is called once per frame
    void Update()
    {   
        if (GameState.Instance.gameOverOn)//only spawn coins & stars when gameover screen is on
        {
            UpdateGameOverScreen();

            //spawn pickups
            float newPickupsCount = 0;
            // With no loot, the target stays 0 and no pickups drop. Otherwise it is a tenth of the
            // loot, kept between 1 and 50: 25 loot gives 2.5, so three spawn (counts 0, 1 and 2
            // are below 2.5); 3 loot gives 1; 1000 loot gives 50.
            if (player.currentPickupsLastGame > 0)
                newPickupsCount = Mathf.Clamp (player.currentPickupsLastGame * 0.1f, 1f, 50f);
            if (Time.time - lastPickupTime > nextPickupTime && pickupsCount < newPickupsCount)
            {
                // Spawns within ±10 of the character's x, above the screen at height 130.
                GameObject pickupCollider = Instantiate(pickupColliderPrefab, new Vector3(this.transform.position.x + 47 - 10 + 20 * Random.value, 130, 500f), Quaternion.identity) as GameObject;
                
                // The roll gives about 30% gold screws, 20% cogs and 50% blue screws, each with
                // its own sound.
                float rand = Random.Range(0f, 1f);
                if (rand > 0.7f)
                {
                    pickupCollider.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.pickupAtlasPath + "pickup_screw_gold4");
                    pickupCollider.audio.clip = player.boltGoldSfx;
                }
                else if (rand > 0.5f)
                {
                    pickupCollider.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.pickupAtlasPath + "pickup_cog_01");
                    pickupCollider.audio.clip = player.boltNutSfx;
                }
                else
                {
                    pickupCollider.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.pickupAtlasPath + "pickup_screw_blue4");
                    pickupCollider.audio.clip = player.boltSfx;
                }
                float scale = 7 + Random.value * 3;
                pickupCollider.transform.localScale = new Vector3(scale, scale, scale);
                pickupCollider.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.value * 180));
                // Sorting order falls with each spawn, so earlier pickups draw over later ones.
                pickupCollider.GetComponent<SpriteRenderer>().sortingOrder = 1000 - pickupsCount;
                pickupCollider.rigidbody.AddForce(new Vector3(0, -99000, 0));

                lastPickupTime = Time.time;
                // Random.value is clamped into 0.02–0.1 s, so any draw above 0.1 gives the full
                // 0.1 s gap.
                nextPickupTime = Mathf.Clamp(Random.value, 0.02f, 0.1f);
                pickups.Add(pickupCollider);
                pickupsCount++;
            }
            
            //animate goals portal
            GoalsHalo1.localRotation = Quaternion.Euler(new Vector3(0, 0, Time.time * 200));
            GoalsHalo2.localRotation = Quaternion.Euler(new Vector3(0, 0, -Time.time * 100));

            //spawn stars
            if (Time.time - lastStarTime > nextStarTime)
            {
                // Stars spread ±30 around the character and are parented to the screen so they
                // move with it.
                GameObject star = Instantiate(starPrefab, new Vector3(this.transform.position.x + 47 - 30 + 60 * Random.value, 60, 20f), Quaternion.identity) as GameObject;
                star.transform.parent = this.transform;

                lastStarTime = Time.time;
                nextStarTime = Mathf.Clamp(Random.value, 0.05f, 0.2f);
            }
        }

        //then update the character idle anims
        if (!playerCharacterAnimator.IsInTransition(0))
        {
            if (GameState.Instance.totalGameTime - lastRandomTime > 2)
            {
                lastRandomTime = GameState.Instance.totalGameTime;

                if (Random.Range(0f, 1f) > 0.9f)
                {
                    playerCharacterAnimator.SetTrigger("Wave");
                }
            }
        }
    
        //let check if the dialog closing then move orphan pickups with it
        if (dialogClosing)
        {
            foreach (GameObject pickup in pickups)
            {
                // Adds the dialog's movement since last frame, so pickups stay in place relative
                // to it.
                pickup.transform.position += (this.transform.position - previousPos);
            }
        }
        // Recorded every frame, so the first frame of closing already has a correct previous
        // position.
        previousPos = this.transform.position;
    }

    public void DialogClosing()
    {
        foreach (GameObject pickup in pickups)
        {
            // Kinematic bodies ignore physics, so gravity and forces don't fight the manual moves
            // in Update.
            pickup.rigidbody.isKinematic = true;
        }
        dialogClosing = true;
    }

    void OnDisable()
    {
        dialogClosing = false;
        DialogClosed();
    }

    public void DialogClosed()
    {
        foreach (GameObject pickup in pickups)
        {
            Destroy(pickup);
        }
        pickups.Clear();

        pickupsCount = 0;
    }

    /// <summary>
    /// Refreshes the character and all text. The pickup count and its icon are centred as a pair.
    /// For example, a label 30 wide and an icon 10 wide make a pair 40 wide: the label centre goes
    /// to -5 and the icon centre to 15, so together they span -20 to 20.
    /// </summary>
    public void UpdateGameOverScreen()
    {
        playerCharacter.GetComponent<PlayerCharacterScript>().Refresh();

        // The "n0" format adds group separators and drops decimals, following the current culture.
        string _distanceLabelText = string.Format("{0:n0}", player.currentDistanceLastGame) + "M";
        DistanceLabel.GetComponent<tk2dTextMesh>().text = _distanceLabelText;

        string _pickupsCountLabelText = string.Format("{0:n0}", player.currentPickupsLastGame);
        PickupsCountLabel.GetComponent<tk2dTextMesh>().text = _pickupsCountLabelText;

        float _pickupsCountLabelWidth = PickupsCountLabel.GetComponent<tk2dTextMesh>().GetEstimatedMeshBoundsForString(_pickupsCountLabelText).size.x * PickupsCountLabel.transform.localScale.x;
        float _pickupsIconWidth = PickupsIcon.GetComponent<SpriteRenderer>().bounds.size.x;

        PickupsCountLabel.transform.localPosition = new Vector3(-(_pickupsCountLabelWidth + _pickupsIconWidth) / 2 + _pickupsCountLabelWidth / 2, PickupsCountLabel.transform.localPosition.y, PickupsCountLabel.transform.localPosition.z);
        PickupsIcon.transform.localPosition = new Vector3((_pickupsCountLabelWidth + _pickupsIconWidth) / 2 - _pickupsIconWidth / 2, PickupsIcon.transform.localPosition.y, PickupsIcon.transform.localPosition.z);

        string _statsBestDistanceText = "Best distance: " + string.Format("{0:n0}", GameState.Instance.bestEverDistance) + "M";
        string _statsBestLootText = "Best loot: " + string.Format("{0:n0}", GameState.Instance.bestEverGameScore);
        string _statsStashText = "Stash: " + string.Format("{0:n0}", GameState.Instance.pickupsTotalCount);

        StatsBestDistance.GetComponent<tk2dTextMesh>().text = _statsBestDistanceText;

        StatsBestLoot.GetComponent<tk2dTextMesh>().text = _statsBestLootText;
        // The width variables are reused here. The loot icon goes to the label's x, plus the text
        // width, plus two thirds of the icon width.
        _pickupsCountLabelWidth = StatsBestLoot.GetComponent<tk2dTextMesh>().GetEstimatedMeshBoundsForString(_statsBestLootText).size.x * StatsBestLoot.transform.localScale.x;
        _pickupsIconWidth = StatsBestLootIcon.GetComponent<SpriteRenderer>().bounds.size.x;
        StatsBestLootIcon.transform.localPosition = new Vector3(StatsBestLoot.transform.position.x + _pickupsCountLabelWidth + _pickupsIconWidth / 1.5f, StatsBestLootIcon.transform.localPosition.y, StatsBestLootIcon.transform.localPosition.z);

        StatsStash.GetComponent<tk2dTextMesh>().text = _statsStashText;
        // The same placement is repeated for the stash label and its icon.
        _pickupsCountLabelWidth = StatsStash.GetComponent<tk2dTextMesh>().GetEstimatedMeshBoundsForString(_statsStashText).size.x * StatsStash.transform.localScale.x;
        _pickupsIconWidth = StatsStashIcon.GetComponent<SpriteRenderer>().bounds.size.x;
        StatsStashIcon.transform.localPosition = new Vector3(StatsStash.transform.position.x + _pickupsCountLabelWidth + _pickupsIconWidth / 1.5f, StatsStashIcon.transform.localPosition.y, StatsStashIcon.transform.localPosition.z);
    }


}
