using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Classe essenziale per la gestione degli eventi.
/// </summary>
internal class NotificationCenter
{
	//Delgate per la gestione dele notifiche

	private static NotificationCenter _instance;


	/// <summary>
	/// Set on every sendNotify, even when nobody listens to that ID.
	/// </summary>
	public string lastNotificationID;
	/// <summary>
	/// Listeners get the Hashtable as sendNotify passes it, which may be null.
	/// </summary>
	public delegate void OnNotificationDelegate (System.Collections.Hashtable data);
	/// <summary>
	/// Maps a notification ID to its listeners in the order they were added. An empty list is never
	/// kept, because removeListener deletes the key.
	/// </summary>
	private Dictionary<string,List<OnNotificationDelegate>> listeners;
	/// <summary>
	/// Lazily created singleton with no locking, so it should be used from the main thread only.
	/// </summary>
	public static NotificationCenter instance {
		get {
			if (_instance == null)
				_instance = new NotificationCenter ();
			return _instance;
		}
	}
	private NotificationCenter () {
		listeners = new Dictionary<string,List<OnNotificationDelegate>>();

	}


	////EVENTI PER I PULSANTI DELLA GUI\\\\


	public static string firstBoot = "firstBoot";
	//quando viene premuto il pulsante del gioco
	public static string leaveGame = "leaveGame";
	//Quando viene cliccato un pulsante di un livello
	public static string levelSelected = "levelSelected";

	//Quando si clicca su una categoria di livelli
	public static string categorySelected = "categorySelected";
	//Quando si gira a sx il controllo sx del selettore
	public static string selectorLeft = "selectorLeft";
	//Quando viene premuto il controllo selettore dx
	public static string selectorRight = "selectorRight";
	//Quando viene lanciata la gradient animation sullo scorrimento delle categorie 
	public static string slidingStarted = "slidingStarted";
	//Quando la gradient animation finisce(in generale sullo scorriemento delle categorie.)
	public static string slidingStopped = "slidingStopped";




	////EVENTI DI SELEZIONE DELLA CATEGORIA DEI SIMBOLI PER IL LIVELLO DA GIOCARE\\\\

	public static string levelPlay = "levelPlay";

	/// <summary>
	/// The fields below are public static and not readonly, so any code can reassign an event name;
	/// senders and listeners must read the same field.
	/// </summary>
	public static string levelLocked = "levelLocked";


	///EVENTI LEGATI AL TITLE BAR e ALLE TRANSIZIONI\\\

	//mostra il titolo.
	public static string mainTitleDismissed= "titleDismissed";
	//Nasconde il titolo.
	public static string mainTitleRecalled= "titleRecalled";

	/// <summary>
	/// Several fields below hold a string that differs from the field name, for example
	/// transitionLoadingCompleted is "curtainFalls"; matching is done on the string value.
	/// </summary>
	public static string levelPreviewPopupDismissComplete= "levelPreviewPopupDismissComplete";
	///EVENTI LEGATI ALLO STORE_dRIVEN APPLICATION  \\\

	public static string shoppingCartClicked = "shoppingCartClicked";

	public static string iconRequest = "iconRequest";

	public static string iconRelease = "iconRelease";

	public static string gameStartedInfo = "gameStartedInfo";

	public static string winGame = "winGame";

	public static string reloadLevel = "reloadLevel";

	public static string nextLevel = "nextLevel";

	public static string nextLevelForced = "nextLevelForced";

	public static string cellClicked = "cellClicked";

	public static string confirmSuppositions = "confirmSuppositions";

	public static string clearSuppositions = "clearSuppositions";


	///EVENTI DI NAVIGAZIONE TRA SCENE\\\
	//quando termina il caricamento della scena dal levelManager dopo le TransitionTexture(fare uno switch su piu scene)
	public static string transitionLoadingCompleted = "curtainFalls";

	//Quando la scena è stata caricata ma la transizione non è ancora completa
	public static string sceneLoaded = "sceneLoaded";

	//Quando si vuole caricare una scena
	public static string sceneLoad= "loadScene";

	//Quando una transizione di uscita da una schermata è tipo LEVEL SELECTOR è completa
	public static string transitionShowingCompleted = "sceneFullyLoaded";

	//Quando il pulsante back è premuto
	public static string backButtonPressed = "backButtonPressed";


	///EVENTI RELATIVI AI POPUP\\\
	//Quando uno dei popup è stato richiamato
	public static string popupRecalled = "popupRecalled";

	//POPUP DI ESTENSIONE
	//Evento richiamato quando un popup si chiude
	public static string popupDismissed = "popupDismissed";

	//Evento richiamato quando il popup di fine livello viene chiamato.
	public static string genericPopupDismiss = "genericPopupDismiss";


	//POPUP MAIN

	//Evento richiamato quando si vuole mostrare il popup principale(stess di prima)
	public static string mainPopupRecall = "mainPopupRecall";
	//Eventorichiamatoquando si vuole nascondere il popup principale(PROVA)
	public static string mainPopupDismiss = "mainPopupDismiss";


	///EVENTI LEGATI AL SUONO (i compiti di eseguire audio spettano ad AudioManager)\\\\
	public static string gameClickSound = "gameClickSound";
	public static string waveSound = "waveSound";

	public static string purchaseEasiest = "purchaseEasiest";
	public static string purchaseEasy = "purchaseEasy";
	public static string purchaseNormal = "purchaseNormal";
	public static string purchaseHard = "purchaseHard";
	/// <summary>
	/// The field name and the string differ here; only the string "purchaseHardest" reaches
	/// listeners.
	/// </summary>
	public static string purchaseHarder = "purchaseHardest";
	public static string purchaseAll = "purchaseAll";
	public static string purchaseFailed = "purchaseFailed";
	public static string purchaseStart = "purchaseStart";



	///EVENTI LEGATI ALLE COMUNICAZIONI CON SERVIZO SOCIAL\\\\

	//Evento di sessione aperta con successo(deve valere sia per Facebook che per Twitter)
	public static string sessionOpenedSuccessfully = "sessionOpenedSuccessfully";


	//Eventi di Facebook
	/// Evento generico lanciato da facebook dopo l'avvio di un tentativo di login
	public static string facebookLoginAttemptStarted = "facebookLoginAttemptStarted";
	/// Evento lanciato da facebook dopo un tentativo di login open/create session andato a buon fine
	public static string facebookLoginAttemptCompletedSuccessfully = "facebookLoginAttemptCompletedSuccessfully";
	/// Evento lanciato da facebook dopo un tentativo di login open/create session fallito
	public static string facebookLoginAttemptFailed = "facebookLoginAttemptFailed";
	/// Evento che informa di ripetuti tentativi falliti di riautorizzazione diuna sessione già aperta.
	public static string facebookReauthorizationFailedEvent ="reauthorizationFailedEvent";


	/// Evento lanciato da facebook dopo l'avvio della procedura di logout
	public static string facebookLogoutStarted = "facebookLogoutStarted";
	/// Evento lanciato da facebook dopo il completamento della procedura di logout
	public static string facebookLogoutCompleted = "facebookLogoutCompleted";

	/// Evento lanciato da facebook dopo l'avvio di un tentativo di richiesta di nome dell'utente
	public static string facebookNameRequestStarted = "facebookNameRequestStarted";
	/// Evento lanciato da facebook in seguito al completamento del recupero del nome del l'utente
	public static string facebookNameRequestCompletedSuccessfully = "facebookNameRequestCompletedSuccessfully";
	/// Evento lanciato da facebook in seguito ad un fallimento nel recupero del nome dell'utente
	public static string facebookNameRequestFailed = "facebookNameRequestFailed";

	/// Evento lanciato da facebook dopo l'avvio di un tentativo di richiesta dell'immagine dell'utente
	public static string facebookPictureRequestStarted = "facebookPictureRequestStarted";
	/// Evento lanciato da facebook in seguito al completamento del recupero dell'immagine dell'utente
	public static string facebookPictureRequestCompletedSuccessfully = "facebookPictureRequestCompletedSuccessfully";
	/// Evento lanciato da facebook in seguito al completamento dello scaricamento dell'immagine dell'utente da internet
	public static string facebookPictureRequestDownloadStarted = "facebookPictureRequestDownloadStarted";
	/// Evento lanciato da facebook in seguito ad un fallimento nel recupero dell'immagine dell'utente
	public static string facebookPictureRequestFailed = "facebookPictureRequestFailed";

	/// Evento lanciato da facebook dopo l'avvio di un tentativo di pubblicazione di un post
	public static string facebookPostUpdateRequestStarted = "facebookPostUpdateRequestStarted";
	/// Evento lanciato da facebook in seguito al completamento con successo della pubblicazione del post
	public static string facebookPostUpdateRequestSuccessful = "facebookPostUpdateRequestSuccessful";
	/// Evento lanciato da facebook in seguito ad un fallimento nella pubblicazione del post
	public static string facebookPostUpdateRequestFailed = "facebookPostUpdateRequestFailed";

	/// Evento lanciato da facebook in seguito all'informazione sulla validità dell'attuale sessione all'apertura di un'app
	public static string facebookIsSessionValidTrue = "facebookIsSessionValidTrue";
	/// Evento lanciato da facebook in seguito all'informazione sulla non validità dell'attuale sessione all'apertura di un'app
	public static string facebookIsSessionValidFalse = "facebookIsSessionValidFalse";
	/// Evento lanciato da facebook in seguito ad un fallimento nell'invio della AppRequest
	public static string canPublishRequestFailed = "canPublishRequestFailed";



	//Eventi di Twitter 
	/// Evento generico lanciato da twitter dopo l'avvio di un tentativo di login
	public static string twitterLoginAttemptStarted = "twitterLoginAttemptStarted";
	/// Evento lanciato da twitter dopo un tentativo di login open/create session andato a buon fine
	public static string twitterLoginAttemptCompletedSuccessfully = "twitterLoginAttemptCompletedSuccessfully";
	/// Evento lanciato da twitter dopo un tentativo di login open/create session fallito
	public static string twitterLoginAttemptFailed = "twitterLoginAttemptFailed";



	/// Evento lanciato da twitter dopo l'avvio della procedura di logout
	public static string twitterLogoutStarted = "twitterLogoutStarted";
	/// Evento lanciato da twitter dopo il completamento della procedura di logout
	public static string twitterLogoutCompleted = "twitterLogoutCompleted";

	/// Evento lanciato da twitter dopo l'avvio di un tentativo di richiesta di nome dell'utente
	public static string twitterNameRequestStarted = "twitterNameRequestStarted";
	/// Evento lanciato da twitter in seguito al completamento del recupero del nome del l'utente
	public static string twitterNameRequestCompletedSuccessfully = "twitterNameRequestCompletedSuccessfully";
	/// Evento lanciato da twitter in seguito ad un fallimento nel recupero del nome dell'utente
	public static string twitterNameRequestFailed = "twitterNameRequestFailed";

	/// Evento lanciato da twitter dopo l'avvio di un tentativo di richiesta dell'immagine dell'utente
	public static string twitterPictureRequestStarted = "twitterPictureRequestStarted";
	/// Evento lanciato da twitter in seguito al completamento del recupero dell'immagine dell'utente
	public static string twitterPictureRequestCompletedSuccessfully = "twitterPictureRequestCompletedSuccessfully";
	/// Evento lanciato da twitter in seguito al completamento dello scaricamento dell'immagine dell'utente da internet
	public static string twitterPictureRequestDownloadStarted = "twitterPictureRequestDownloadStarted";
	/// Evento lanciato da twitter in seguito ad un fallimento nel recupero dell'immagine dell'utente
	public static string twitterPictureRequestFailed = "twitterPictureRequestFailed";


	/// Evento lanciato da twitter dopo l'avvio di un tentativo di pubblicazione di un post
	public static string twitterPostUpdateRequestStarted = "twitterPostUpdateRequestStarted";
	/// Evento lanciato da twitter in seguito al completamento con successo della pubblicazione del post
	public static string twitterPostUpdateRequestSuccessful = "twitterPostUpdateRequestSuccessful";
	/// Evento lanciato da twitter in seguito ad un fallimento nella pubblicazione del post
	public static string twitterPostUpdateRequestFailed = "twitterPostUpdateRequestFailed";

	/// Evento lanciato da twitter in seguito all'informazione sulla validità dell'attuale sessione all'apertura di un'app
	public static string twitterIsSessionValidTrue = "twitterIsSessionValidTrue";
	/// Evento lanciato da twitter in seguito all'informazione sulla non validità dell'attuale sessione all'apertura di un'app
	public static string twitterIsSessionValidFalse = "twitterIsSessionValidFalse";

	public static string twitterInitialized ="twitterInitialized";


	//EVENTI LEGATI AI TUTORIAL\\

	/// Evento che comunica lo stato di avvio di un tutorial
	public static string tutorialFieldStatus = "tutorialFieldStatus";
	/// Evento che comunica la fine di un tutorial
	public static string tutorialComplete = "tutorialComplete";
	/// Evento che richiede il caricamento del mesaggio successivo di un tutorial
	public static string tutorialNextStep = "tutorialNextStep";
	/// Eventoi che comunica la pressione del pulsante indietro durante un tutorial
	public static string tutorialPreviousStep = "tutorialPreviousStep";

	// Evento di premuto di un bottone durante un tutorial
	public static string buttonSound = "buttonDown"; 
	// Evento di rilascio di un bottone durante un tutorial
	public static string iconDown = "iconDown";
	/// Evento che comunica la pressione del tasto indietro fisico durante un tutorial
	public static string tutorialBack = "tuorialBack";

	/// <summary>
	/// The names differ from the strings: pauseGame sends "gamePaused" and resumeGame sends
	/// "gameResumed".
	/// </summary>
	public static string pauseGame = "gamePaused";
	public static string resumeGame = "gameResumed";

	public static string callRatePopup = "callRatePopup";

	public static string callDoubleLevelPopup = "doubleLevelPopupRecall";



	#region NotificationCenter Core Component
	/// <summary>
	/// Duplicates are allowed: adding the same delegate twice makes it run twice for each send.
	/// </summary>
	public void addListener(string notificationID, OnNotificationDelegate methodToBind) {
		if (!(listeners.ContainsKey(notificationID)))
			listeners.Add(notificationID, new List<NotificationCenter.OnNotificationDelegate>());

		listeners[notificationID].Add(methodToBind);
	}

	/// <summary>
	/// List.Remove deletes only the first matching delegate, so one duplicate registration stays.
	/// Removing from an unknown ID does nothing.
	/// </summary>
	public void removeListener(string notificationID, OnNotificationDelegate methodToUnbind) {
		if (listeners.ContainsKey(notificationID)) {
			listeners[notificationID].Remove(methodToUnbind);
			if (listeners[notificationID].Count == 0)
				listeners.Remove(notificationID);
		}
	}

	public void sendNotify (string notificationID, System.Collections.Hashtable data = null)
	{
		lastNotificationID = notificationID;
		if(listeners.ContainsKey(notificationID))
		{
			// Copies the list so a listener can add or remove listeners during the send without
			// breaking the loop; those changes apply from the next send.
			List<OnNotificationDelegate> activeListeners = 
				new List<OnNotificationDelegate>(listeners[notificationID]);
			foreach( var listeningMethod in activeListeners){
				// Only MissingReferenceException is caught, which comes from a listener on a
				// destroyed Unity object; it is logged and the other listeners still run. Any
				// other exception stops the loop.
				try {
					listeningMethod(data);
				}
				catch(UnityEngine.MissingReferenceException unityException) {
					Logger.debugLog("Ti sei scordato di rimuovere il listener nell'OnDestroy(): il metodo è: " 
					                + listeningMethod.Method.Name);
					Logger.debugLog(unityException.StackTrace);
				}
			}

		}



	}
	#endregion
}
