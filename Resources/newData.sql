-- The database the splash installs (Resources.Load("newData") -> <persistentDataPath>/newData.db).
-- The build turns this file into Resources/newData.bytes with the sqlite3 tool.

-- One row per level, read by column name. levelZombies: the zombies a 3-star clear uses
-- (the level's targets: its weapons, a pair of gear wheels counting once). status 1 = unlocked.
CREATE TABLE levelInfo (
	id INTEGER PRIMARY KEY,
	levelNo INTEGER NOT NULL,
	levelZombies INTEGER NOT NULL,
	status INTEGER NOT NULL DEFAULT 0,
	totalStar INTEGER NOT NULL DEFAULT 0,
	totalRetry INTEGER NOT NULL DEFAULT 0,
	levelScore INTEGER NOT NULL DEFAULT 0,
	levelTime REAL NOT NULL DEFAULT 0,
	levelBestTime REAL NOT NULL DEFAULT 0
);

INSERT INTO levelInfo (id, levelNo, levelZombies, status, totalStar, totalRetry, levelScore, levelTime, levelBestTime) VALUES
	(1, 1, 1, 1, 0, 0, 0, 0.0, 0.0),
	(2, 2, 1, 0, 0, 0, 0, 0.0, 0.0),
	(3, 3, 1, 0, 0, 0, 0, 0.0, 0.0),
	(4, 4, 1, 0, 0, 0, 0, 0.0, 0.0),
	(5, 5, 1, 0, 0, 0, 0, 0.0, 0.0),
	(6, 6, 2, 0, 0, 0, 0, 0.0, 0.0),
	(7, 7, 2, 0, 0, 0, 0, 0.0, 0.0),
	(8, 8, 2, 0, 0, 0, 0, 0.0, 0.0),
	(9, 9, 2, 0, 0, 0, 0, 0.0, 0.0),
	(10, 10, 2, 0, 0, 0, 0, 0.0, 0.0),
	(11, 11, 2, 0, 0, 0, 0, 0.0, 0.0),
	(12, 12, 2, 0, 0, 0, 0, 0.0, 0.0),
	(13, 13, 3, 0, 0, 0, 0, 0.0, 0.0),
	(14, 14, 3, 0, 0, 0, 0, 0.0, 0.0),
	(15, 15, 3, 0, 0, 0, 0, 0.0, 0.0),
	(16, 16, 3, 0, 0, 0, 0, 0.0, 0.0),
	(17, 17, 3, 0, 0, 0, 0, 0.0, 0.0),
	(18, 18, 3, 0, 0, 0, 0, 0.0, 0.0),
	(19, 19, 3, 0, 0, 0, 0, 0.0, 0.0),
	(20, 20, 3, 0, 0, 0, 0, 0.0, 0.0);
INSERT INTO levelInfo (id, levelNo, levelZombies, status, totalStar, totalRetry, levelScore, levelTime, levelBestTime) VALUES
	(21, 21, 1, 0, 0, 0, 0, 0.0, 0.0),
	(22, 22, 1, 0, 0, 0, 0, 0.0, 0.0),
	(23, 23, 1, 0, 0, 0, 0, 0.0, 0.0),
	(24, 24, 1, 0, 0, 0, 0, 0.0, 0.0),
	(25, 25, 1, 0, 0, 0, 0, 0.0, 0.0),
	(26, 26, 2, 0, 0, 0, 0, 0.0, 0.0),
	(27, 27, 2, 0, 0, 0, 0, 0.0, 0.0),
	(28, 28, 2, 0, 0, 0, 0, 0.0, 0.0),
	(29, 29, 2, 0, 0, 0, 0, 0.0, 0.0),
	(30, 30, 2, 0, 0, 0, 0, 0.0, 0.0),
	(31, 31, 2, 0, 0, 0, 0, 0.0, 0.0),
	(32, 32, 2, 0, 0, 0, 0, 0.0, 0.0),
	(33, 33, 3, 0, 0, 0, 0, 0.0, 0.0),
	(34, 34, 3, 0, 0, 0, 0, 0.0, 0.0),
	(35, 35, 3, 0, 0, 0, 0, 0.0, 0.0),
	(36, 36, 3, 0, 0, 0, 0, 0.0, 0.0),
	(37, 37, 3, 0, 0, 0, 0, 0.0, 0.0),
	(38, 38, 3, 0, 0, 0, 0, 0.0, 0.0),
	(39, 39, 3, 0, 0, 0, 0, 0.0, 0.0),
	(40, 40, 3, 0, 0, 0, 0, 0.0, 0.0);
INSERT INTO levelInfo (id, levelNo, levelZombies, status, totalStar, totalRetry, levelScore, levelTime, levelBestTime) VALUES
	(41, 41, 1, 0, 0, 0, 0, 0.0, 0.0),
	(42, 42, 1, 0, 0, 0, 0, 0.0, 0.0),
	(43, 43, 1, 0, 0, 0, 0, 0.0, 0.0),
	(44, 44, 1, 0, 0, 0, 0, 0.0, 0.0),
	(45, 45, 1, 0, 0, 0, 0, 0.0, 0.0),
	(46, 46, 2, 0, 0, 0, 0, 0.0, 0.0),
	(47, 47, 2, 0, 0, 0, 0, 0.0, 0.0),
	(48, 48, 2, 0, 0, 0, 0, 0.0, 0.0),
	(49, 49, 2, 0, 0, 0, 0, 0.0, 0.0),
	(50, 50, 2, 0, 0, 0, 0, 0.0, 0.0),
	(51, 51, 2, 0, 0, 0, 0, 0.0, 0.0),
	(52, 52, 2, 0, 0, 0, 0, 0.0, 0.0),
	(53, 53, 3, 0, 0, 0, 0, 0.0, 0.0),
	(54, 54, 3, 0, 0, 0, 0, 0.0, 0.0),
	(55, 55, 3, 0, 0, 0, 0, 0.0, 0.0),
	(56, 56, 3, 0, 0, 0, 0, 0.0, 0.0),
	(57, 57, 3, 0, 0, 0, 0, 0.0, 0.0),
	(58, 58, 3, 0, 0, 0, 0, 0.0, 0.0),
	(59, 59, 3, 0, 0, 0, 0, 0.0, 0.0),
	(60, 60, 3, 0, 0, 0, 0, 0.0, 0.0);
INSERT INTO levelInfo (id, levelNo, levelZombies, status, totalStar, totalRetry, levelScore, levelTime, levelBestTime) VALUES
	(61, 61, 1, 0, 0, 0, 0, 0.0, 0.0),
	(62, 62, 1, 0, 0, 0, 0, 0.0, 0.0),
	(63, 63, 1, 0, 0, 0, 0, 0.0, 0.0),
	(64, 64, 1, 0, 0, 0, 0, 0.0, 0.0),
	(65, 65, 1, 0, 0, 0, 0, 0.0, 0.0),
	(66, 66, 2, 0, 0, 0, 0, 0.0, 0.0),
	(67, 67, 2, 0, 0, 0, 0, 0.0, 0.0),
	(68, 68, 2, 0, 0, 0, 0, 0.0, 0.0),
	(69, 69, 2, 0, 0, 0, 0, 0.0, 0.0),
	(70, 70, 2, 0, 0, 0, 0, 0.0, 0.0),
	(71, 71, 2, 0, 0, 0, 0, 0.0, 0.0),
	(72, 72, 2, 0, 0, 0, 0, 0.0, 0.0),
	(73, 73, 3, 0, 0, 0, 0, 0.0, 0.0),
	(74, 74, 3, 0, 0, 0, 0, 0.0, 0.0),
	(75, 75, 3, 0, 0, 0, 0, 0.0, 0.0),
	(76, 76, 3, 0, 0, 0, 0, 0.0, 0.0),
	(77, 77, 3, 0, 0, 0, 0, 0.0, 0.0),
	(78, 78, 3, 0, 0, 0, 0, 0.0, 0.0),
	(79, 79, 3, 0, 0, 0, 0, 0.0, 0.0),
	(80, 80, 3, 0, 0, 0, 0, 0.0, 0.0);
INSERT INTO levelInfo (id, levelNo, levelZombies, status, totalStar, totalRetry, levelScore, levelTime, levelBestTime) VALUES
	(81, 81, 1, 0, 0, 0, 0, 0.0, 0.0),
	(82, 82, 1, 0, 0, 0, 0, 0.0, 0.0),
	(83, 83, 1, 0, 0, 0, 0, 0.0, 0.0),
	(84, 84, 1, 0, 0, 0, 0, 0.0, 0.0),
	(85, 85, 1, 0, 0, 0, 0, 0.0, 0.0),
	(86, 86, 2, 0, 0, 0, 0, 0.0, 0.0),
	(87, 87, 2, 0, 0, 0, 0, 0.0, 0.0),
	(88, 88, 2, 0, 0, 0, 0, 0.0, 0.0),
	(89, 89, 2, 0, 0, 0, 0, 0.0, 0.0),
	(90, 90, 2, 0, 0, 0, 0, 0.0, 0.0),
	(91, 91, 2, 0, 0, 0, 0, 0.0, 0.0),
	(92, 92, 2, 0, 0, 0, 0, 0.0, 0.0),
	(93, 93, 3, 0, 0, 0, 0, 0.0, 0.0),
	(94, 94, 3, 0, 0, 0, 0, 0.0, 0.0),
	(95, 95, 3, 0, 0, 0, 0, 0.0, 0.0),
	(96, 96, 3, 0, 0, 0, 0, 0.0, 0.0),
	(97, 97, 3, 0, 0, 0, 0, 0.0, 0.0),
	(98, 98, 3, 0, 0, 0, 0, 0.0, 0.0),
	(99, 99, 3, 0, 0, 0, 0, 0.0, 0.0),
	(100, 100, 3, 0, 0, 0, 0, 0.0, 0.0);
INSERT INTO levelInfo (id, levelNo, levelZombies, status, totalStar, totalRetry, levelScore, levelTime, levelBestTime) VALUES
	(101, 101, 1, 0, 0, 0, 0, 0.0, 0.0),
	(102, 102, 1, 0, 0, 0, 0, 0.0, 0.0),
	(103, 103, 1, 0, 0, 0, 0, 0.0, 0.0),
	(104, 104, 1, 0, 0, 0, 0, 0.0, 0.0),
	(105, 105, 1, 0, 0, 0, 0, 0.0, 0.0),
	(106, 106, 2, 0, 0, 0, 0, 0.0, 0.0),
	(107, 107, 2, 0, 0, 0, 0, 0.0, 0.0),
	(108, 108, 2, 0, 0, 0, 0, 0.0, 0.0),
	(109, 109, 2, 0, 0, 0, 0, 0.0, 0.0),
	(110, 110, 2, 0, 0, 0, 0, 0.0, 0.0),
	(111, 111, 2, 0, 0, 0, 0, 0.0, 0.0),
	(112, 112, 2, 0, 0, 0, 0, 0.0, 0.0),
	(113, 113, 3, 0, 0, 0, 0, 0.0, 0.0),
	(114, 114, 3, 0, 0, 0, 0, 0.0, 0.0),
	(115, 115, 3, 0, 0, 0, 0, 0.0, 0.0),
	(116, 116, 3, 0, 0, 0, 0, 0.0, 0.0),
	(117, 117, 3, 0, 0, 0, 0, 0.0, 0.0),
	(118, 118, 3, 0, 0, 0, 0, 0.0, 0.0),
	(119, 119, 3, 0, 0, 0, 0, 0.0, 0.0),
	(120, 120, 3, 0, 0, 0, 0, 0.0, 0.0);
INSERT INTO levelInfo (id, levelNo, levelZombies, status, totalStar, totalRetry, levelScore, levelTime, levelBestTime) VALUES
	(121, 121, 1, 0, 0, 0, 0, 0.0, 0.0),
	(122, 122, 1, 0, 0, 0, 0, 0.0, 0.0),
	(123, 123, 1, 0, 0, 0, 0, 0.0, 0.0),
	(124, 124, 1, 0, 0, 0, 0, 0.0, 0.0),
	(125, 125, 1, 0, 0, 0, 0, 0.0, 0.0),
	(126, 126, 2, 0, 0, 0, 0, 0.0, 0.0),
	(127, 127, 2, 0, 0, 0, 0, 0.0, 0.0),
	(128, 128, 2, 0, 0, 0, 0, 0.0, 0.0),
	(129, 129, 2, 0, 0, 0, 0, 0.0, 0.0),
	(130, 130, 2, 0, 0, 0, 0, 0.0, 0.0),
	(131, 131, 2, 0, 0, 0, 0, 0.0, 0.0),
	(132, 132, 2, 0, 0, 0, 0, 0.0, 0.0),
	(133, 133, 3, 0, 0, 0, 0, 0.0, 0.0),
	(134, 134, 3, 0, 0, 0, 0, 0.0, 0.0),
	(135, 135, 3, 0, 0, 0, 0, 0.0, 0.0),
	(136, 136, 3, 0, 0, 0, 0, 0.0, 0.0),
	(137, 137, 3, 0, 0, 0, 0, 0.0, 0.0),
	(138, 138, 3, 0, 0, 0, 0, 0.0, 0.0),
	(139, 139, 3, 0, 0, 0, 0, 0.0, 0.0),
	(140, 140, 3, 0, 0, 0, 0, 0.0, 0.0);

-- Goals, read by position (SELECT *): id, name, shortName, rewardUnit (1 coins, 2 gems, 3 energy),
-- rewardQty, status, dateCompleted (ddMMyyyy once done, '0' before), priority, goalLimit, goal_title, goalAchId.
CREATE TABLE goalInfo (
	id INTEGER PRIMARY KEY,
	name TEXT NOT NULL,
	shortName TEXT NOT NULL,
	rewardUnit INTEGER NOT NULL,
	rewardQty INTEGER NOT NULL,
	status INTEGER NOT NULL DEFAULT 0,
	dateCompleted TEXT NOT NULL DEFAULT '0',
	priority INTEGER NOT NULL,
	goalLimit INTEGER NOT NULL,
	goal_title TEXT NOT NULL,
	goalAchId TEXT NOT NULL
);

INSERT INTO goalInfo (id, name, shortName, rewardUnit, rewardQty, status, dateCompleted, priority, goalLimit, goal_title, goalAchId) VALUES
	(1, 'Scroll Through All The Labs', 'scrollLab', 1, 50, 0, '0', 1, 1, 'Lab Explorer', 'YOUR_ACHIEVEMENT_ID_1'),
	(2, 'Kill 25 Zombies', 'GP_Kill_25', 1, 100, 0, '0', 2, 25, 'Zombie Hunter', 'YOUR_ACHIEVEMENT_ID_2'),
	(3, 'Get 3 Stars On 3 New Levels In A Row', '3stars', 2, 1, 0, '0', 3, 3, 'Star Streak', 'YOUR_ACHIEVEMENT_ID_3'),
	(4, 'Kill 30 Zombies With Landmines', 'GP_LM_30', 1, 150, 0, '0', 4, 30, 'Mine Field', 'YOUR_ACHIEVEMENT_ID_4'),
	(5, 'Use 20 Energy', 'energyuse20', 3, 5, 0, '0', 5, 20, 'Energetic', 'YOUR_ACHIEVEMENT_ID_5'),
	(6, 'Kill 25 Zombies With A Head Hit', 'GP_HS_25', 1, 200, 0, '0', 6, 25, 'Headhunter', 'YOUR_ACHIEVEMENT_ID_6'),
	(7, 'Collect 45 Stars In Lab 1', 'episodStar1', 2, 2, 0, '0', 7, 45, 'Lab 1 Star', 'YOUR_ACHIEVEMENT_ID_7'),
	(8, 'Kill 35 Zombies With Gear Wheels', 'GP_GW_35', 1, 200, 0, '0', 8, 35, 'Grinder', 'YOUR_ACHIEVEMENT_ID_8'),
	(9, 'Select All Boosts Before A Level', 'selectAllPower', 1, 150, 0, '0', 9, 1, 'Fully Boosted', 'YOUR_ACHIEVEMENT_ID_9'),
	(10, 'Collect 5,000 Coins', 'coinsCollect5000', 2, 2, 0, '0', 10, 5000, 'Coin Collector', 'YOUR_ACHIEVEMENT_ID_10'),
	(11, 'Blow Off 500 Zombie Parts', 'GP_ZParts_500', 1, 250, 0, '0', 11, 500, 'Spare Parts', 'YOUR_ACHIEVEMENT_ID_11'),
	(12, 'Score 50,000 Points In Lab 1', 'episodScore1', 2, 2, 0, '0', 12, 50000, 'Lab 1 Master', 'YOUR_ACHIEVEMENT_ID_12'),
	(13, 'Refill Your Energy 2 Times', 'energyRefill2', 1, 150, 0, '0', 13, 2, 'Recharged', 'YOUR_ACHIEVEMENT_ID_13'),
	(14, 'Spill 1,000 Litres Of Zombie Blood', 'GP_Litre_1000', 1, 300, 0, '0', 14, 1000, 'Bloodbath', 'YOUR_ACHIEVEMENT_ID_14'),
	(15, 'Score 5,555 Points On Level 55', 'hiScore55', 2, 3, 0, '0', 15, 1, 'High Fives', 'YOUR_ACHIEVEMENT_ID_15'),
	(16, 'Kill 10 Zombies Of Type 3', 'GP_KT3', 1, 200, 0, '0', 16, 10, 'Type 3 Hunter', 'YOUR_ACHIEVEMENT_ID_16'),
	(17, 'Spend 5 Gems', 'gemsSpend5', 1, 200, 0, '0', 17, 5, 'Gem Spender', 'YOUR_ACHIEVEMENT_ID_17'),
	(18, 'Use 50 Energy', 'energyuse50', 3, 10, 0, '0', 18, 50, 'Power Plant', 'YOUR_ACHIEVEMENT_ID_18'),
	(19, 'Save 75 Zombies', 'GP_SaveZ_Weapons_75', 1, 300, 0, '0', 19, 75, 'Zombie Saver', 'YOUR_ACHIEVEMENT_ID_19'),
	(20, 'Knock 5 Used Landmines Out Of Sight', 'GP_DrpZombieWeapons_5', 1, 200, 0, '0', 20, 5, 'Clean Up', 'YOUR_ACHIEVEMENT_ID_20'),
	(21, 'Clear 3 Levels With One Zombie Per Weapon', 'GP_LC_Z=W_3', 2, 3, 0, '0', 21, 3, 'Sharpshooter', 'YOUR_ACHIEVEMENT_ID_21'),
	(22, 'Clear 10 Levels Using All Your Zombies', 'GP_LC12Z_10', 1, 300, 0, '0', 22, 10, 'Last Zombie Standing', 'YOUR_ACHIEVEMENT_ID_22'),
	(23, 'Beat Your High Score 5 Times', 'breakHiScore', 1, 250, 0, '0', 23, 5, 'Record Breaker', 'YOUR_ACHIEVEMENT_ID_23'),
	(24, 'Score 9,999 Points On Level 99', 'hiScore99', 2, 5, 0, '0', 24, 1, 'Nines', 'YOUR_ACHIEVEMENT_ID_24'),
	(25, 'Collect 10,000 Coins', 'coinsCollect10000', 2, 5, 0, '0', 25, 10000, 'Coin Hoarder', 'YOUR_ACHIEVEMENT_ID_25'),
	(26, 'Spend 15 Gems', 'gemsSpend15', 1, 400, 0, '0', 26, 15, 'Big Spender', 'YOUR_ACHIEVEMENT_ID_26'),
	(27, 'Clear A Level Using Exactly 2 Boosts', 'GP_LC_Exact_Power_2', 1, 200, 0, '0', 27, 2, 'Double Boost', 'YOUR_ACHIEVEMENT_ID_27'),
	(28, 'Clear A Level Killing Only Different Zombies', 'GP_LC_DifZ', 2, 2, 0, '0', 28, 1, 'Variety', 'YOUR_ACHIEVEMENT_ID_28'),
	(29, 'Blow 75 Zombies With Fans', 'GP_Fan_75', 1, 300, 0, '0', 29, 75, 'Fan Club', 'YOUR_ACHIEVEMENT_ID_29'),
	(30, 'Break 50 Glass Panes', 'GP_Glass_50', 1, 300, 0, '0', 30, 50, 'Glass Breaker', 'YOUR_ACHIEVEMENT_ID_30'),
	(31, 'Pull 20 Zombies Into Gravity Holes', 'GP_RH_20', 1, 300, 0, '0', 31, 20, 'Black Hole', 'YOUR_ACHIEVEMENT_ID_31'),
	(32, 'Start The Game 15 Times', 'gameLoad15', 3, 10, 0, '0', 32, 15, 'Regular', 'YOUR_ACHIEVEMENT_ID_32'),
	(33, 'Spend 2,000 Coins', 'coinsSpend2000', 2, 2, 0, '0', 33, 2000, 'Shopper', 'YOUR_ACHIEVEMENT_ID_33'),
	(34, 'Spend 10,000 Coins', 'coinsSpend10000', 2, 5, 0, '0', 34, 10000, 'Shopaholic', 'YOUR_ACHIEVEMENT_ID_34');

-- Boost prices per level, read by position: id, leveId, powerId (1 trajectory, 2 magnet, 4 ghost,
-- 5 tap to remove, 7 skip), qty, price, unit (1 coins, 2 gems), gamePrice, gameUnit.
-- A boost has rows from the level that introduces it on; when it is unlocked the game adds
-- the rows for the earlier levels itself (s_touch_handler.AddPowerValues).
CREATE TABLE levelPowers (
	id INTEGER PRIMARY KEY,
	leveId INTEGER NOT NULL,
	powerId INTEGER NOT NULL,
	qty INTEGER NOT NULL,
	price REAL NOT NULL,
	unit INTEGER NOT NULL,
	gamePrice INTEGER NOT NULL,
	gameUnit INTEGER NOT NULL
);

INSERT INTO levelPowers (leveId, powerId, qty, price, unit, gamePrice, gameUnit)
	WITH RECURSIVE lvl(n) AS (SELECT 8 UNION ALL SELECT n + 1 FROM lvl WHERE n < 140)
	SELECT n, 1, 1, 250, 1, 3, 2 FROM lvl;
INSERT INTO levelPowers (leveId, powerId, qty, price, unit, gamePrice, gameUnit)
	WITH RECURSIVE lvl(n) AS (SELECT 14 UNION ALL SELECT n + 1 FROM lvl WHERE n < 140)
	SELECT n, 2, 1, 5, 2, 7, 2 FROM lvl;
INSERT INTO levelPowers (leveId, powerId, qty, price, unit, gamePrice, gameUnit)
	WITH RECURSIVE lvl(n) AS (SELECT 20 UNION ALL SELECT n + 1 FROM lvl WHERE n < 140)
	SELECT n, 7, 1, 8, 2, 10, 2 FROM lvl;
INSERT INTO levelPowers (leveId, powerId, qty, price, unit, gamePrice, gameUnit)
	WITH RECURSIVE lvl(n) AS (SELECT 32 UNION ALL SELECT n + 1 FROM lvl WHERE n < 140)
	SELECT n, 4, 1, 320, 1, 4, 2 FROM lvl;
INSERT INTO levelPowers (leveId, powerId, qty, price, unit, gamePrice, gameUnit)
	WITH RECURSIVE lvl(n) AS (SELECT 40 UNION ALL SELECT n + 1 FROM lvl WHERE n < 140)
	SELECT n, 5, 1, 370, 1, 5, 2 FROM lvl;

-- Facebook request log; fbModule creates the same table if it is missing.
CREATE TABLE IF NOT EXISTS "facebookReqData" ("id" INTEGER PRIMARY KEY  NOT NULL  UNIQUE  DEFAULT 0,"meId" VARCHAR , "fbId" VARCHAR, "data" VARCHAR, "reqTimeStamp" DOUBLE);
