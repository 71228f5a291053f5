using UnityEngine;

/// <summary>
/// One playing card on the table. Touches go to the slot holding it: a click taps the card, a
/// drag moves it with the cards above it. Positions are local to the table.
/// </summary>
public class CardBase : MonoBehaviour
{
	public enum Suit
	{
		hearts,
		diamonds,
		spades,
		clubs
	}

	public enum State
	{
		idle,
		move,
		drag
	}

	public UISprite uiSprite;
	public GameObject shadow;
	public CardShake cardShake;

	public Suit suit;
	public int rank;
	public bool flip;
	public bool clickable;
	public State state;
	public float height = 140f;

	private CardSlot slot;
	private Vector3 target;
	private float speed;
	private float shakeTime;
	private Vector3 shakeOrigin;

	private const float MoveSpeed = 3000f;
	private const float ShakeDuration = 0.3f;

	public void Init(Suit suit, int rank)
	{
		this.suit = suit;
		this.rank = rank;
		name = suit + "-" + rank;
		Flip(false, false);
	}

	void Update()
	{
		if (state == State.move)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, speed * Time.deltaTime);
			if (transform.localPosition == target)
			{
				state = State.idle;
			}
		}

		if (shakeTime > 0f)
		{
			shakeTime -= Time.deltaTime;
			if (shakeTime <= 0f)
			{
				cardShake.OnShakeStop();
			}
			else
			{
				transform.localPosition = shakeOrigin + new Vector3(Mathf.Sin(shakeTime * 60f) * 6f, 0f, 0f);
			}
		}
	}

	// Face up shows suit and rank in the chosen style; face down shows the chosen card back.
	public void Flip(bool flip, bool animate)
	{
		this.flip = flip;
		Redraw();
	}

	public void Redraw()
	{
		uiSprite.spriteName = flip ? string.Format("Card-Style-{0:D2}-{1}-{2}", Singleton<GameSetting>.Instance.style + 1, suit, rank) : Singleton<GameSetting>.Instance.cardback;
	}

	public void SetPosition(Vector3 pos)
	{
		transform.localPosition = pos;
	}

	public Vector3 GetPosition()
	{
		return transform.localPosition;
	}

	/// <summary>
	/// Slides to pos in Update and stops exactly on it, which MoveCardCtrl polls for.
	/// </summary>
	public void MoveTo(Vector3 pos, float speedRate)
	{
		StopShaking();
		target = pos;
		speed = MoveSpeed * speedRate;
		state = State.move;
	}

	public void SetDepth(int depth)
	{
		uiSprite.depth = depth;
	}

	public void HideShadows()
	{
		shadow.SetActive(false);
	}

	public void SetIdle()
	{
		state = State.idle;
		shadow.SetActive(true);
	}

	public void SetSlot(CardSlot slot)
	{
		this.slot = slot;
	}

	public CardSlot GetSourceSlot()
	{
		return slot;
	}

	// Hearts and diamonds are red, spades and clubs black.
	public bool IsSameColor(CardBase card)
	{
		return (suit <= Suit.diamonds) == (card.suit <= Suit.diamonds);
	}

	public void ShakeCard()
	{
		if (shakeTime <= 0f)
		{
			shakeOrigin = GetPosition();
		}
		shakeTime = ShakeDuration;
		cardShake.cb = StopShaking;
	}

	public void StopShaking()
	{
		if (cardShake.cb != null)
		{
			cardShake.cb = null;
			shakeTime = 0f;
			SetPosition(shakeOrigin);
		}
	}

	public bool Dragable()
	{
		return flip && clickable && state != State.move;
	}

	public CardData ToCardData()
	{
		return new CardData { suit = (int)suit, rank = rank, flip = flip };
	}

	public override string ToString()
	{
		return name;
	}

	// NGUI touch messages.
	void OnClick()
	{
		if (clickable && slot != null)
		{
			slot.OnTapCard(this);
		}
	}

	void OnDragStart()
	{
		if (slot != null)
		{
			slot.OnDragCard(this);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (slot != null && state == State.drag)
		{
			slot.OnDraging(this, delta);
		}
	}

	void OnDragEnd()
	{
		if (slot != null && state == State.drag)
		{
			slot.OnDropCard(this);
		}
	}

	public class CardData
	{
		public int suit;
		public int rank;
		public bool flip;
	}
}
