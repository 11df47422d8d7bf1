/*
 * Holds the game's user-visible texts as public fields of one shared object, filled with either a
 * Russian or an English set. Construction reads the device language, stores Russian or English
 * under the PlayerPrefs key "language" and loads the matching set. SetLanguge stores a new choice
 * and reloads. The stored key records the last choice, and the fields hold the texts of the last
 * load. Fields that contain {0} are format strings that callers fill themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager
{
	/// <summary>
	/// LoadLanguge reassigns every field, and both of its branches assign the same full set, so no
	/// field keeps text from the other language after a load. Arrays and the dictionary are
	/// replaced with new objects rather than edited, so a reference copied out before SetLanguge
	/// keeps the old language's texts.
	/// </summary>
	public string settings;

	public string achievements;

	public string leaderboards;

	public string orEnterName;

	public string music;

	public string effects;

	public string muteSound;

	public string loginViaFacebook;

	public string loginViaVk;

	public string logOut;

	public string dailyRewards;

	/// <summary>
	/// dateStart and dateEnd each take one argument at {0}, placed after a line break and wrapped
	/// in a rich-text color tag, so the value appears colored under a label.
	/// </summary>
	public string dateStart;

	public string dateEnd;

	public string selectGameMode;

	public string quest;

	public string classic;

	public string loading;

	public string loadingUserProfile;

	public string registrationUser;

	public string checkInternetConnection;

	public string sucesfullyEnteredProfile;

	public string yourBestScore;

	public string pause;

	public string bestScore;

	public string timeIsUp;

	public string yourScore;

	public string score;

	public string steps;

	public string stages;

	public string stones;

	public string keys;

	public string chain;

	public string tearmUse;

	public string youSureQuit;

	public string sessionKeyExpired;

	public string pleaseRateAppStore;

	public string pleaseRateGooglePlay;

	public string invalidProfile;

	public string wantFinishLastGame;

	public string progressNotSaved;

	public string usingProfileOtherDevice;

	public string joinSocialGroup;

	public string sec;

	public string seconds;

	public string addBonusPoints;

	/// <summary>
	/// Format string with one {0} argument. The English variant has a line break before "time
	/// bonus" and the Russian one has none, so the two languages lay out differently.
	/// </summary>
	public string addTime;

	public string addBonusTime;

	public string questMode;

	public string energy;

	public string stars;

	public string nextIn;

	public string task;

	public string taskComplete;

	public string taskNotComplete;

	public string boostSelect;

	public string boostSelectTip;

	public string reward;

	public string received;

	/// <summary>
	/// The whole text, including the {0} seconds value, sits inside one color tag.
	/// </summary>
	public string startTime;

	/// <summary>
	/// Index 0 is the steps booster, 1 the time booster and 2 the color booster in both languages,
	/// and boostDescriptions follows the same order. Code that indexes one array can therefore
	/// index the other with the same number.
	/// </summary>
	public string[] boostNames;

	public string[] boostDescriptions;

	public string energyEnded;

	public string energyEndedDescription;

	public string wasteEnergyContinue;

	public string keyFound;

	public string closedField;

	public string excellent;

	public string ingenious;

	public string tip;

	public string needCollectStars;

	public string comingSoon;

	/// <summary>
	/// Five loss reasons paired by index with questLossTipTexts. For example, index 0 (time ran
	/// out) pairs with the time-booster tip, indices 1 and 2 with the color-booster tip, and
	/// indices 3 and 4 with the steps-booster tip. Both arrays keep this order in both languages.
	/// </summary>
	public string[] questLossTexts;

	public string[] questLossTipTexts;

	public string store;

	public string restorePurchases;

	/// <summary>
	/// Twelve entries in the same order in both languages: ad removal, three energy packs, 10-packs
	/// of each booster, 25-packs of each booster, and two mixed bundles. Lookups by position rely
	/// on that order.
	/// </summary>
	public string[] productDescriptions;

	public string errorInternetConnection;

	public string purchaseFailed;

	public string purchaseSuccessful;

	public string purchasesRestoreFailed;

	public string purchasesRestoreSuccessful;

	/// <summary>
	/// achievementNames and achievementDescriptions each hold 28 entries matched by index. For
	/// example, index 0 is the first-game achievement and index 27 is the
	/// finish-a-board-in-8-seconds one.
	/// </summary>
	public string[] achievementNames;

	/// <summary>
	/// Twelve tips in the same order in both languages. Many of the English ones carry manual line
	/// breaks that the Russian ones lack.
	/// </summary>
	public string[] tipTexts;

	public string[] achievementDescriptions;

	public string energyNotification;

	/// <summary>
	/// Three reminder texts in both languages, so an index from 0 to 2 is valid either way.
	/// </summary>
	public string[] dayNotifications;

	/// <summary>
	/// Maps numeric status codes to messages: 0 is success, 1000 to 1006 are command and server
	/// errors, and 2000 to 2005 are user errors. A new dictionary is built on every load. Codes
	/// outside these 14 keys have no entry, so a plain indexer lookup on one of them throws
	/// KeyNotFoundException.
	/// </summary>
	public Dictionary<int, string> serverStatuses;

	/// <summary>
	/// Stays null until the first read of Instance.
	/// </summary>
	private static LocalizationManager instance = null;

	/// <summary>
	/// Detects the language anew on every construction: Russian when the device reports Russian,
	/// English for any other device language. It writes that choice to PlayerPrefs before loading
	/// texts, replacing whatever SetLanguge saved earlier.
	/// </summary>
	public LocalizationManager()
	{
		if (Application.systemLanguage == SystemLanguage.Russian)
		{
			Language = SystemLanguage.Russian;
		}
		else
		{
			Language = SystemLanguage.English;
		}
		// Reads the value back through the Language getter. Since only Russian or English was just
		// written, the switch takes either the Russian case or the default.
		LoadLanguge(Language);
	}

	/// <summary>
	/// Creates the shared object on first access and returns that same object afterwards. The
	/// constructor is public, so separate instances are possible, and each one re-runs detection
	/// and rewrites the stored language.
	/// </summary>
	public static LocalizationManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LocalizationManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Stored as the enum's integer value. When the key is missing, the getter returns -1 cast to
	/// SystemLanguage, but constructing the manager always writes the key before its own load reads
	/// it.
	/// </summary>
	public SystemLanguage Language
	{
		get
		{
			return (SystemLanguage)PlayerPrefs.GetInt("language", -1);
		}
		// Only the constructor and SetLanguge write this, so outside code changes the language
		// only through SetLanguge, which also reloads the texts.
		private set
		{
			PlayerPrefs.SetInt("language", (int)value);
		}
	}

	/// <summary>
	/// Any language other than Russian is stored as given but loads the English texts. For example,
	/// SetLanguge(SystemLanguage.German) leaves Language reporting German while every field holds
	/// English. The stored choice holds until the next construction re-detects from the device.
	/// </summary>
	public void SetLanguge(SystemLanguage language)
	{
		Language = language;
		LoadLanguge(Language);
	}

	/// <summary>
	/// One switch assigns the whole set, with nothing merged from the previous load, so after the
	/// call every field belongs to one language.
	/// </summary>
	private void LoadLanguge(SystemLanguage language)
	{
		switch (language)
		{
		case SystemLanguage.Russian:
			settings = "Настройки";
			achievements = "Достижения";
			leaderboards = "Мастера выживания";
			orEnterName = "или введи имя";
			music = "Музыка";
			effects = "Звуки";
			muteSound = "Выкл. звук";
			loginViaFacebook = "Войти через Facebook";
			loginViaVk = "Войти через vk.com";
			logOut = "Выйти из профиля";
			dailyRewards = "Ежедневный\nбонус за вход";
			dateStart = "начало:\n<color=#A7FF57>{0}</color>";
			dateEnd = "окончание:\n<color=#FFCF17>{0}</color>";
			selectGameMode = "Выбор\nрежима";
			quest = "Приключение";
			classic = "Выживание";
			loading = "Загрузка";
			loadingUserProfile = "Загрузка профиля";
			registrationUser = "Регистрация пользователя";
			checkInternetConnection = "Что-то пошло не так. Проверь соединение с интернетом";
			sucesfullyEnteredProfile = "Вход под аккаунтом социальной сети выполнен успешно";
			yourBestScore = "Твой рекорд";
			pause = "Пауза";
			bestScore = "Рекорд";
			timeIsUp = "Время вышло";
			yourScore = "Счет";
			score = "счет";
			steps = "ходы";
			stages = "поля";
			stones = "камни";
			keys = "ключи";
			chain = "серия";
			tearmUse = "Наше приложение собирает данные о никнейме и набранных очках. Нажимая на галочку, ты подтверждаешь свое согласие на сбор и обработку данных.";
			youSureQuit = "Уверен, что хочешь выйти?";
			sessionKeyExpired = "Сессия устарела, пожалуйста, войди снова";
			pleaseRateAppStore = "Если тебе понравилась\nнаша игра, пожалуйста\nоставь отзыв в\nApp Store";
			pleaseRateGooglePlay = "Если тебе понравилась\nнаша игра, пожалуйста\nоставь отзыв в\nGoogle Play";
			invalidProfile = "Неверный аккаунт социальной сети";
			wantFinishLastGame = "С возвращением! Хочешь продолжить прошлую игру?";
			progressNotSaved = "Ты не сможешь восстановить свой прогресс, пока не войдешь через социальную сеть";
			usingProfileOtherDevice = "Если этот аккаунт был использован на другом устройстве, то весь текущий прогресс этого устройства будет утерян";
			joinSocialGroup = "Вступи в нашу группу vk.com, чтобы быть вкурсе наших новых игр и получи\n3 единицы энергии";
			sec = "сек";
			seconds = "секунд";
			addBonusPoints = "Бонусные очки";
			addTime = "за неисп. ходы ({0})";
			addBonusTime = "Бонусное время";
			questMode = "Приключение";
			energy = "энергия";
			stars = "звезды";
			nextIn = "осталось";
			task = "Задание";
			taskComplete = "Задание\nпройдено";
			taskNotComplete = "Задание\nне пройдено";
			boostSelect = "Выбор бустера";
			boostSelectTip = "Активируй бустер\nпри необходимости";
			reward = "Награда:";
			received = "Получено:";
			startTime = "<color=#FFCF17>Стартовое время {0} секунд</color>";
			boostNames = new string[3] { "+2 Хода", "+ Время", "- Цвет" };
			// The 2 steps and 30 seconds in these descriptions are literal text and are not taken
			// from any constant.
			boostDescriptions = new string[3] { "Добавляет 2 хода\nна закрытие каждого поля", "Добавляет 30 секунд\nк стартовому времени", "Убирает с поля камни одного цвета" };
			energyEnded = "Энергия\nзакончилась";
			// The 20 minutes quoted here match Settings.ENERGY_DELTA_TIME and
			// NOTIFICATION_ENERGY_DELAY, but the text does not read those constants. Changing them
			// leaves this wording describing the old period.
			energyEndedDescription = "1 ед. энергии восстанавливается 20 мин.\nМожно получить 1 ед. энергии,\nпросмотрев рекламный ролик\n\n<color=#FFCF17>Также можно пополнить энергию в магазине</color>";
			wasteEnergyContinue = "Хочешь начать\nуровень заново?\nПотратится 1 энергия.";
			keyFound = "Ключ найден";
			closedField = "Поле закрыто";
			excellent = "Отлично!";
			ingenious = "Гениально!";
			tip = "совет";
			// {0} takes the number of stars required.
			needCollectStars = "Наберите {0} звезд, чтобы открыть новые уровни";
			comingSoon = "Новые квесты, уже скоро!";
			questLossTexts = new string[5] { "Время вышло", "Ты закрыл поле не красным цветом", "Ты использовал белый цвет больше, чем один раз за поле", "Нужно закрыть поле без штрафных ходов", "Ты не обезвредил камень-мину" };
			questLossTipTexts = new string[5] { "Попробуй использовать бустер «+ Время»", "Попробуй использовать бустер «- Цвет»", "Попробуй использовать бустер «- Цвет»", "Попробуй использовать бустер «+2 Хода»", "Попробуй использовать бустер «+2 Хода»" };
			store = "Магазин";
			restorePurchases = "Восстановить покупки";
			productDescriptions = new string[12]
			{
				"Отключить рекламу\nв режиме «Выживание»",
				"5 единиц энергии",
				"20 единиц энергии",
				"50 единиц энергии",
				"10 бонусов «+2 Хода»",
				"10 бонусов\n«+30 секунд»",
				"10 бонусов\n«- Цвет»",
				"25 бонусов «+2 Хода»",
				"25 бонусов\n«+30 секунд»",
				"25 бонусов\n«- Цвет»",
				"25 бонусов всех вид ов",
				"25 бонусов всех видов\nи 25 единиц энергии"
			};
			errorInternetConnection = "Ошибка подключения. Проверь интернет соединение и повтори попытку. Повторить запрос?";
			purchaseFailed = "Покупка не удалась";
			purchaseSuccessful = "Покупка удалась";
			purchasesRestoreFailed = "Не удалось восстановить покупки";
			purchasesRestoreSuccessful = "Покупки восстановлены";
			achievementNames = new string[28]
			{
				"Первооткрыватель", "Кузнец", "Масон", "Ученик", "Гроссмейстер", "Исследователь", "Следопыт", "Ювелир", "Сокол", "Снайпер",
				"Хранитель времени", "Оверклокер", "Хронос", "Спартанец", "Сотник", "Герой", "Легенда", "Чемпион", "Чародей", "Архимаг",
				"Адепт", "Эксперт", "Мастер", "Пахарь", "Ломовая лошадь", "Гончая", "Усейн Болт", "Флэш"
			};
			achievementDescriptions = new string[28]
			{
				"Сыграй 1 игру", "Сыграй 100 игр", "Сыграй 500 игр", "Очисти 100 полей за 21 ход или меньше", "Очисти 500 полей за 21 ход или меньше", "Очисти 5 полей подряд за 17 ходов или меньше", "Очисти 50 полей за 17 ходов или меньше", "Очисти 50 полей ровно за 21 ход", "Очисти 100 полей ровно за 21 ход", "Очисти 250 полей ровно за 21 ход",
				"Твое время больше стартового", "Получи больше 15 бонусных секунд за 1 поле", "Получи больше 25 бонусных секунд за 1 поле", "Попади в топ 300", "Попади в топ 100", "Попади в топ 10", "Попади в топ 3", "Займи первое место в таблице лидеров", "Одновременно переверни 15 камней", "Одновременно переверни 20 камней",
				"Набери больше 7500 очков", "Набери больше 15000 очков", "Набери больше 30000 очков", "Очисти больше 15 полей за игру", "Очисти больше 25 полей за игру", "Очисти поле за 15 сек", "Очисти поле за 10 сек", "Очисти поле за 8 сек"
			};
			tipTexts = new string[12]
			{
				"Старайся закрыть поле наименьшим числом ходов, чтобы получить больше бонусного времени",
				"Стремись закрывать сначала центральную часть поля, но не забывай про задание и бонусы",
				"Доберись до бонуса как можно скорее, чтобы раньше закрыть поле",
				"Будь внимателен: использование бонуса может помешать выполнению задания",
				"Использование бустеров упростит прохождение уровней",
				"Энергия не тратится, если проходишь уровень с первого раза",
				"Просмотр рекламы добавляет 1 единицу энергии",
				"Уровень заканчивается после выполнения задания, а не после закрытия поля",
				"Бонусы не влияют на задания, где можно использовать конкретный цвет 1 раз за поле",
				"В заданиях с ограничением по ходам выгодно использовать бустер “+2 ход”",
				"Бустер “- цвет” не уберет с поля необходимый для прохождения задания цвет, но облегчит уровень",
				"Бустер “+ время” поможет пройти уровень на 3 звезды"
			};
			// Same 14 keys as the English table. Here codes 1000 to 1003 share one message.
			serverStatuses = new Dictionary<int, string>
			{
				{ 0, "OK" },
				{ 1000, "Неправильная команда" },
				{ 1001, "Неправильная команда" },
				{ 1002, "Неправильная команда" },
				{ 1003, "Неправильная команда" },
				{ 1004, "Внутренняя ошибка сервера" },
				{ 1005, "Параметр не найден" },
				{ 1006, "Не удалось соединиться с базой данных" },
				{ 2000, "Неверный логин" },
				{ 2001, "Данный логин уже зарегистрирован" },
				{ 2002, "Пользователь не найден" },
				{ 2003, "Пользователь не авторизован" },
				{ 2004, "Неверные параметры пользователя" },
				{ 2005, "Пользователь заблокирован" }
			};
			energyNotification = "У тебя полностью восстановилась энергия, приключения ждут тебя!";
			dayNotifications = new string[3] { "Мировой рекорд режима выживания FlipStone 58490 очков, сможешь его побить?", "Ты давно не заходил в игру, камни сами собой не соберутся!", "Твой ежедневный приз ждет тебя!" };
			break;
		// Reached for English and for every language other than Russian, which makes English the
		// fallback set.
		default:
			settings = "Settings";
			achievements = "Achievements";
			leaderboards = "Survival masters";
			orEnterName = "or enter name";
			music = "Music";
			effects = "Effects";
			muteSound = "Mute sound";
			loginViaFacebook = "Login via facebook";
			loginViaVk = "Login via vk.com";
			logOut = "Log out";
			dailyRewards = "Daily reward";
			dateStart = "start at:\n<color=#A7FF57>{0}</color>";
			dateEnd = "finish at:\n<color=#FFCF17>{0}</color>";
			selectGameMode = "Select\ngame mode";
			quest = "Adventure";
			classic = "Survival";
			loading = "Loading";
			loadingUserProfile = "Loading user profile";
			registrationUser = "Registration user";
			checkInternetConnection = "Something went wrong. Please check your internet connection.";
			sucesfullyEnteredProfile = "Congratulations, you have sucesfully entered social network profile";
			yourBestScore = "Your best score";
			pause = "Pause";
			bestScore = "Best Score";
			timeIsUp = "Time is up";
			yourScore = "Your Score";
			score = "score";
			steps = "steps";
			stages = "stages";
			stones = "stones";
			keys = "keys";
			chain = "chain";
			tearmUse = "Our applet gather data about your results during the game process and your nickname. By clicking check mark, you are therefore consent to the collection and processing of data.";
			youSureQuit = "Are you sure you want to quit?";
			sessionKeyExpired = "Session key expired, please log in again";
			pleaseRateAppStore = "If you like our game\nplease rate it and\nleave a review on\nApp Store";
			pleaseRateGooglePlay = "If you like our game\nplease rate it and\nleave a review on\nGoogle Play";
			invalidProfile = "Invalid social network profile";
			wantFinishLastGame = "Welcome back! Want to finish up your last game?";
			progressNotSaved = "Your progress will not be saved while logged out";
			usingProfileOtherDevice = "Dear players! Please note that if you are already using this profile on the other device all progress on it will be lost";
			joinSocialGroup = "Join our facebook group and get 3 energy points";
			sec = "sec";
			seconds = "seconds";
			addBonusPoints = "Bonus points";
			addTime = "Unused step\ntime bonus ({0})";
			addBonusTime = "Bonus time";
			questMode = "Adventure";
			energy = "energy";
			stars = "stars";
			nextIn = "next in";
			task = "Level";
			taskComplete = "Quest\ncomplete";
			taskNotComplete = "Quest\nfailed";
			boostSelect = "Booster select";
			boostSelectTip = "Use booster if necessary";
			reward = "Reward:";
			received = "Received:";
			startTime = "<color=#FFCF17>Start time {0} seconds</color>";
			boostNames = new string[3] { "+2 Steps", "+ Time", "- Color" };
			boostDescriptions = new string[3] { "Adds 2 steps for finishing each stage", "Adds 30 seconds to the start time", "Removes same color stones from the stage" };
			energyEnded = "Energy\noff";
			energyEndedDescription = "1 unit of energy recovers for 20 minutes. You can get 1 unit of energy by viewing advertising\n\n<color=#FFCF17>You can also get energy in the store</color>";
			wasteEnergyContinue = "Do you want\nto start level again?\n\nYou'll spend\n1 unit of energy";
			keyFound = "You found the key";
			closedField = "Stage finished";
			excellent = "Great!";
			ingenious = "Excellent!";
			tip = "advice";
			needCollectStars = "Collect {0} stars\nto unlock new quests";
			comingSoon = "New quests coming soon!";
			questLossTexts = new string[5] { "Time is up", "You finished the stage not with red color", "You used the white color more than once in the stage", "You need to finish the stage without penalty steps", "You didn't neutralize the minestone" };
			questLossTipTexts = new string[5] { "Try to use «+time» booster", "Try to use «- Color» booster", "Try to use «- Color» booster", "Try to use «+2 Steps» booster", "Try to use «+2 Steps» booster" };
			store = "Store";
			restorePurchases = "Restore purchases";
			productDescriptions = new string[12]
			{
				"Disable ads\nin Survival mode",
				"5 energy units",
				"20 energy units",
				"50 energy units",
				"10 «+2 Steps» boosters",
				"10 «+30 Sec» boosters",
				"10 «- Color» boosters",
				"25 «+2 Steps» boosters",
				"25 «+30 Sec» boosters",
				"25 «- Color» boosters",
				"25 boosters of all types",
				"25 boosters of all types\nand 25 energy units"
			};
			errorInternetConnection = "Connection error. Please check your internet connection and try again. Repeat request?";
			purchaseFailed = "Purchase failed";
			purchaseSuccessful = "The purchase is successful";
			purchasesRestoreFailed = "Purchases restore failed";
			purchasesRestoreSuccessful = "Purchases restore is successful";
			achievementNames = new string[28]
			{
				"Discoverer", "Blacksmith", "Mason", "Disciple", "Grandmaster", "Explorer", "Pathfinder", "Jeweller", "Hawkeye", "Sniper",
				"Timebreaker", "Overclocker", "Chronos", "Spartan", "Centurion", "Epic", "Legend", "Champion", "Bomber", "Firestarter",
				"Master", "Expert", "Adept", "Plowman", "Draft Horse", "Hound", "Rabbit", "Flash"
			};
			achievementDescriptions = new string[28]
			{
				"Play 1 game", "Play 100 games", "Play 500 games", "Finish 100 stages in 21 step or less", "Finish 500 stages in 21 step or less", "Finish 5 stages in a row in 17 step or less", "Finish 50 stages in 17 step or less", "Finish 50 stages in 21 step", "Finish 100 stages in 21 step", "Finish 250 stages in 21 step",
				"Exceed your start time", "Get more than 15 bonus sec during one board", "Get more than 25 bonus sec during one board", "Get in top 300", "Get in top 100", "Get in top 10", "Get in top 3", "Get the first place in the ladder", "Flip 15 stones simultaneously", "Flip 20 stones simultaneously",
				"Get more than 7500 points", "Get more than 15000 points", "Get more than 30000 points", "Finish more than 15 stages in one game", "Finish more than 25 stages in one game", "Finish the board in 15 sec", "Finish the board in 10 sec", "Finish the board in 8 sec"
			};
			tipTexts = new string[12]
			{
				"Try to finish the stage in the smallest\nnumber of steps to get more bonus time",
				"Seek to finish first the central part of the stage.\nDo not forget about the task and bonuses",
				"Reach the bonus as soon as possible\nto finish the stage sooner",
				"Be careful: using the bonus can thwart the task",
				"Use boosters to simplify passing through levels",
				"Energy is not wasted\nif you pass the level at the first try",
				"Ad viewing adds 1 unit of energy",
				"The level ends after the task is finished,\nnot after finishing the stage",
				"Bonuses have no effect on the tasks where you can use a specific color once in the stage",
				"Use “+2 step” booster in the tasks with limited steps",
				"Booster “– color” does not take away from\nthe stage the color required for passing the task,\nbut it does facilitate the level",
				"Booster “+ time” helps to pass the level for 3 stars"
			};
			// Each code has its own message here, with the same keys as the Russian table.
			serverStatuses = new Dictionary<int, string>
			{
				{ 0, "OK" },
				{ 1000, "Command not found" },
				{ 1001, "Service not found" },
				{ 1002, "Method not found" },
				{ 1003, "Bad command format" },
				{ 1004, "Internal server error" },
				{ 1005, "Param not found" },
				{ 1006, "Database connection failed" },
				{ 2000, "User incorrect login" },
				{ 2001, "User login already exists" },
				{ 2002, "User not found" },
				{ 2003, "User unauthorized" },
				{ 2004, "User incorrect params" },
				{ 2005, "User blocked" }
			};
			energyNotification = "Your energy is full! Adventures are waiting for you!";
			dayNotifications = new string[3] { "FlipStone survival mode world record is 58490 points, can you beat it?", "You have not been in the game for a long time, stones would not flip themselves!", "Take your daily reward now!" };
			break;
		}
	}
}
