{
    "isContestOn": 1,
    "playerIconPath": "http://contest.example/Akira/Contest/images/playerIcon.png",
    "playerTexPath": "http://contest.example/Akira/Contest/images/playerTex.png",
    "playerHairTexPath": "http://contest.example/Akira/Contest/images/playerHairTex.png",
    "leaderboardID": "CgkIcontest0001",
    "winnerID": "winner-0001",
    "winMessage": "Congratulations! You are this week's champion.",
    "contestInfoMsg": "Top the contest leaderboard this week and fight as yourself in the game!",
    "PlayerName": "Vikram",
    "Country": "India",
    "Height": "180 cm",
    "Weight": "78 kg",
    "Chest": "42 in",
    "Biceps": "15 in"
}
