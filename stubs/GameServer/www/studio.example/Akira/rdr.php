<!doctype html><title>Share</title><p>Share Akira: The Game on Twitter.</p>
