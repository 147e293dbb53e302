// the cross-promotion of the studio's games, shown in the Promo scene from the promo host
public class PromotionController {

	private static PromotionController _instance;

	// set once the promotion has been shown
	public bool IsShown;

	public static PromotionController Instance {
		get {
			if(_instance == null) {
				_instance = new PromotionController();
			}
			return _instance;
		}
	}

	public string PromoHost { get; set; }
}
